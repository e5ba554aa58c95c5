/*
 * Checks the open and close cycle of a session through BaseSessionManager. Opening marks the
 * session opened, stamps its open time and adds it to OpenedSessions, while closing the session
 * itself removes it from that list. A manager subclass records its OnOpeningSession hook. Handlers
 * on both the session and the manager log into the session's own Calls list, so one expected
 * sequence covers the session's entries and the manager's events together.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using Xunit;

namespace QuaneRen.MP2003.CommonUnits.Tests
{
   public class TestSessionManager : BaseSessionManager
   {
      public List<string> Calls = new List<string>();

      /// <summary>
      /// Logs IsOpened at the moment of the hook; the test expects False, so the hook runs before
      /// the session is marked opened.
      /// </summary>
      protected override void OnOpeningSession(BaseSession session)
      {
         Calls.Add("OnOpeningSession " + session.IsOpened);
      }
   }

   public class SessionTests
   {
      [Fact]
      public void ManagerOpensAndListsASessionThatCloseRemoves()
      {
         TestSessionManager manager = new TestSessionManager();
         TestSession session = new TestSession(Database.CreateManager());
         session.OnOpened += (sender, e) => session.Calls.Add("OnOpened " + session.IsOpened);
         session.OnClosed += (sender, e) => session.Calls.Add("OnClosed " + session.IsOpened);
         manager.OnSessionOpened += (sender, e) => session.Calls.Add("OnSessionOpened " + (e.Session == session));
         manager.OnSessionClosed += (sender, e) => session.Calls.Add("OnSessionClosed " + (e.Session == session));

         DateTime before = DateTime.Now;
         manager.OpenSession(session);
         Assert.True(session.IsOpened);
         // The open time is bracketed by clock readings taken just before and after OpenSession.
         Assert.InRange(session.OpenTime, before, DateTime.Now);
         Assert.Equal(new[] { session }, manager.OpenedSessions);
         Assert.Equal(new[] { "OnOpeningSession False" }, manager.Calls);

         // Opening a session that is already open throws and leaves the list with its single
         // entry.
         Assert.Throws<InvalidOperationException>(() => manager.OpenSession(session));
         Assert.Single(manager.OpenedSessions);

         session.Close();
         Assert.False(session.IsOpened);
         Assert.Empty(manager.OpenedSessions);
         Assert.Equal(new[] { "OnOpening", "OnOpened True", "OnSessionOpened True", "OnClosing", "OnClosed False", "OnSessionClosed True" }, session.Calls);
         Assert.Throws<InvalidOperationException>(() => session.Close());

         // A second open and close cycle shows the session can be reopened after closing and is
         // removed again.
         manager.OpenSession(session);
         session.Close();
         Assert.Empty(manager.OpenedSessions);
      }
   }
}
