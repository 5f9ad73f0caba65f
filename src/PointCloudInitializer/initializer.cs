/*
 * Exposes static calls that set up and tear down native managers. Instances hold no state, and
 * disposing one does nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace PointCloudInitializer
{
    public class CInitializer : IDisposable
    {
        #region VARIABLES DECLARATION

        #endregion

        #region CONSTRUCTORS / DESTRUCTORS

        public CInitializer()
        {

        }
        private void InternalDispose()
        {

        }

        #endregion

        #region METHODS

        /// <summary>
        /// Static entry points that forward to Module1, so they act on shared native state, not on
        /// a CInitializer instance.
        /// </summary>
        public static void InitializeMgd()
        {
            Module1.InitializeManagers();
        }

        public static void FinalizeMgd()
        {
            Module1.FinalizeManagers();
        }

        /// <summary>
        /// InternalDispose is empty, so both paths leave everything unchanged.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.InternalDispose();
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

    }
}
