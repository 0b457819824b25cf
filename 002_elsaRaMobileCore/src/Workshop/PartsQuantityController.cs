/*
 * Loads, saves and resets the single stored PartsQuantityFormState through the session database
 * and notifies listeners through FormStateChanged. Initialize must run first, because State is
 * null until it does. SaveState flushes the current State, and Reset replaces it with a blank one.
 */
using System;

namespace elsaRa.Mobile.Core.Workshop
{
    public class PartsQuantityController
    {
        #region Private

        Session session;
        #endregion

        #region Constructor and Public Fields
        public PartsQuantityController(Session session)
        {
            this.session = session;
        }

        public event EventHandler FormStateChanged;

        public PartsQuantityFormState State { get; private set; }
        #endregion

        #region Public Methods
        public void Initialize()
        {
            this.State = this.session.DBApp.LoadSingle<PartsQuantityFormState>();
        }

        public void SaveState()
        {
            this.session.DBApp.FlushSingle(this.State);
        }

        public void RaiseFormStateChanged()
        {
            if (FormStateChanged != null)
            {
                FormStateChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Reset raises FormStateChanged but does not save, so the stored row keeps its old values
        /// until SaveState is called.
        /// </summary>
        public void Reset()
        {
            this.State = new PartsQuantityFormState();
            this.RaiseFormStateChanged();
        }

        #endregion
    }
}
