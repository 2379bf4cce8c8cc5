/*
 * Event data carrying a batch file name and whether that file has been modified.
 */
using System;

namespace Argon.BatchProcessing
{
    #region BatchFileEventArgs Class
    public class BatchFileEventArgs : EventArgs
    {
        string myFilename;
        bool myModified;

        #region Public Properties
        public string Filename
        {
            set
            {
                myFilename = value;
            }
            get
            {
                return myFilename;
            }
        }

        public bool Modified
        {
            set
            {
                myModified = value;
            }
            get
            {
                return myModified;
            }
        }
        #endregion
        #region Constructors
        /// <summary>
        /// The default state is no file name (null) and not modified.
        /// </summary>
        public BatchFileEventArgs()
        {
            myFilename = null;
            myModified = false;
        }

        /// <summary>
        /// Stores both values as given; no check is made on the file name.
        /// </summary>
        public BatchFileEventArgs(string filename, bool modified)
        {
            myFilename = filename;
            myModified = modified;
        }
        #endregion
    }
    #endregion
}
