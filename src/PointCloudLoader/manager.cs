/*
 * Keeps an importing flag for each instance and forwards two settings to shared native state: a
 * static save-dialog switch and a reset of a global list. Each setter returns 1, and the getter
 * returns the flag as 0 or 1.
 */
using System;
using System.Runtime.InteropServices;

namespace PointCloudLoader
{
    #region CLoader
    #region CLoader Member Methods & Operators

    public class CLoader : IDisposable
    {

        #region VARIABLES DECLARATION

        private bool m_isInImportation;

        #endregion

        #region CONSTRUCTORS / DESTRUCTORS

        public CLoader()
        {
            this.m_isInImportation = false;
        }

        private void InternalDispose()
        {
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Maps false to 0 and true to 1 for callers that expect a number.
        /// </summary>
        public ushort GetIsInImportationMgd()
        {
            return (!this.m_isInImportation) ? ((ushort)0) : ((ushort)1);
        }

        public ushort SetIsInImportationMgd([MarshalAs(UnmanagedType.U1)] bool val)
        {
            this.m_isInImportation = val;
            return (ushort)1;
        }

        /// <summary>
        /// Writes a static field, so the setting is shared by every CLoader instead of being held
        /// per instance.
        /// </summary>
        public ushort SetDialogSaveBPC([MarshalAs(UnmanagedType.U1)] bool mode)
        {
            Module1.DialogSaveBPC = mode;
            return (ushort)1;
        }

        /// <summary>
        /// Clears a global list through Module1; this affects every user of that list, not only
        /// this instance.
        /// </summary>
        public ushort ResetGlobalElistMgd()
        {
            Module1.ResetElist();
            return (ushort)1;
        }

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
    #endregion
    #endregion
}
