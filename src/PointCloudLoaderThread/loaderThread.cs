/*
 * PCDataFormatMgd is the per-scan record that a manager's listing fills: name, sensor model, date,
 * size, index and, in _scanNum, the scan count (as the tests show). CLoaderThread only follows the
 * dispose pattern, and InternalDispose has nothing to release.
 */
using System;
using System.Runtime.InteropServices;

namespace PointCloudLoaderThread
{
    #region CLoaderThread

    public class PCDataFormatMgd
    {
        public int _rowNum;
        public int _colNum;
        public int _withrototrasla;
        public int _sample_incolums;
        public int _sample_inrows;
        public int _scanLoadColor;
        public int _scanreflectionMode;
        public int _scanNum;
        public int _scanIndex;
        public int _inImport;

        public string _name;
        public string _sensormodel;
        public string _date;

        public PCDataFormatMgd()
        {
            _scanIndex = 0;
            _scanNum = 0;
            _withrototrasla = 0;
            _colNum = 0;
            _rowNum = 0;
            _sample_inrows = 1;
            _sample_incolums = 1;
            _inImport = 1;
            _scanreflectionMode = 2;
            _scanLoadColor = 1;
        }
    }

    public class CLoaderThread : IDisposable
    {
        public CLoaderThread()
        {
        }

        private void InternalDispose()
        {
        }

        /// <summary>
        /// Dispose passes true; a call with false does nothing.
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
            // No finalizer is declared here, so the suppression matters only if a derived class
            // adds one.
            GC.SuppressFinalize(this);
        }
    }
    #endregion
}
