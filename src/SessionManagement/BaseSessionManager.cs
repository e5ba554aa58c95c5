/*
 * Keeps the list of sessions opened through it. OpenSession runs a subclass hook, opens the
 * session, listens for its OnClosed event, records it and then raises OnSessionOpened. When the
 * session is later closed by anyone, the handler drops it from the list and raises
 * OnSessionClosed.
 */
using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.CommonUnits.SessionManagement
{
    public abstract class BaseSessionManager
    {
        public BaseSessionManager()
        {
            openedSessions = new List<BaseSession>();
        }

        public IList<BaseSession> OpenedSessions
        {
            // Returns a read-only wrapper over the live list, so callers see later opens and
            // closes but cannot edit the list.
            get { return openedSessions.AsReadOnly();}
        }

        public virtual void OpenSession(BaseSession session)
        {
            OnOpeningSession(session);
            // Open throws for a session that is already opened; because it runs before the
            // subscription and Add, such a session is neither subscribed twice nor listed twice.
            session.Open();
            session.OnClosed += new EventHandler(session_OnClosed);
            openedSessions.Add(session);

            if (OnSessionOpened != null)
            {
                OnSessionOpened(this, new BaseSessionManagerEventArgs(session));
            }
        }

        public event EventHandler<BaseSessionManagerEventArgs> OnSessionOpened;
        public event EventHandler<BaseSessionManagerEventArgs> OnSessionClosed;

        private void session_OnClosed(object sender, EventArgs e)
        {
            BaseSession session = (BaseSession)sender;
            // The next OpenSession subscribes again, so a reopened session has one handler.
            session.OnClosed -= new EventHandler(session_OnClosed);
            // A closed session missing from the list is reported as an error rather than ignored,
            // and OnSessionClosed is then not raised.
            if (!openedSessions.Remove(session))
            {
                throw new InvalidOperationException("Closed session was not in the list of the opened sessions!");
            }

            if (OnSessionClosed != null)
            {
                OnSessionClosed(this, new BaseSessionManagerEventArgs(session));
            }
        }

        protected virtual void OnOpeningSession(BaseSession session)
        { 
        }

        protected List<BaseSession> openedSessions;
    }

    public class BaseSessionManagerEventArgs : EventArgs
    {
        private BaseSession session;

        public BaseSessionManagerEventArgs(BaseSession session)
        {
            this.session = session;
        }

        public BaseSession Session
        {
            get { return session; }
        }
    }
}
