/*
 * Base for a user's session. The constructor fixes the user, a new Guid and the creation time.
 * Open and Close move the session between the closed and opened states, each calling a subclass
 * hook before the state changes and raising an event after it. Open is internal, so sessions are
 * opened through the session manager in this assembly, while Close is public. Subclasses supply
 * the permission checker and the gateway lookup.
 */
using System;

namespace QuaneRen.MP2003.CommonUnits.SessionManagement
{
    public abstract class BaseSession : ISession
    {
        public BaseSession(User user)
        {
            if (user == null) throw new ArgumentNullException("user");

            this.user = user;
            guid = Guid.NewGuid();
            creationTime = DateTime.Now;
        }

        public User User
        {
            get { return user; }
        }

        public Guid Guid
        {
            get { return guid; }
        }

        public bool IsOpened
        {
            get { return isOpened; }
        }

        public DateTime CreationTime
        {
            get { return creationTime; }
        }

        public DateTime OpenTime
        {
            get { return openTime; }
        }

        public abstract Permissions.IPermissionChecker PermissionChecker
        {
            get;
        }

        public abstract TGateway GetGateway<TGateway>();

        internal void Open()
        {
            if (isOpened)
            {
                throw new InvalidOperationException("Session is already opened!");
            }

            // If OnOpening throws, the session stays closed and OnOpened is not raised.
            OnOpening();
            isOpened = true;
            openTime = DateTime.Now;

            if (OnOpened != null)
            {
                OnOpened(this, EventArgs.Empty);
            }
        }

        public virtual void Close()
        {
            if (!isOpened)
            {
                throw new InvalidOperationException("Session is not opened!");
            }

            // OnClosing runs while IsOpened is still true; subscribers to OnClosed already see it
            // as false, and OpenTime keeps the last open time.
            OnClosing();
            isOpened = false;

            if (OnClosed != null)
            {
                OnClosed(this, EventArgs.Empty);
            }
        }

        public event EventHandler OnOpened;
        public event EventHandler OnClosed;

        protected abstract void OnOpening();
        protected abstract void OnClosing();

        private User user;
        private Guid guid;
        private bool isOpened;
        private DateTime creationTime;
        private DateTime openTime;
    }
}
