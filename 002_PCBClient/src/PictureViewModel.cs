/*
 * Holds one picture's descriptive values for data binding. Each property keeps a private field
 * and, through MVVM Light's ViewModelBase, raises PropertyChanged with its own name only when the
 * new value differs from the stored one. Nothing here computes, converts or validates the values;
 * callers fill them in.
 */
using System;
using GalaSoft.MvvmLight;
namespace PCB_Client
{
    /// <summary>
    /// ViewModelBase supplies RaisePropertyChanged; because each setter passes the name as a
    /// literal string, that literal must match the property name exactly, or bound views are not
    /// refreshed.
    /// </summary>
    public class PictureViewModel : ViewModelBase
    {
        private string _version;

        public string Version
        {
            get { return _version; }
            set
            {
                // Writes of an equal value return before storing or notifying, which avoids
                // redundant refreshes. String == compares by ordinal value, so a differently cased
                // string counts as a change.
                if (_version == value)
                {
                    return;
                }

                _version = value;
                RaisePropertyChanged("Version");
            }
        }

        /// <summary>
        /// Same early return as Version. A null assigned over null also counts as no change.
        /// </summary>
        private string _serialno;

        public string SerialNo
        {
            get { return _serialno; }
            set
            {
                if (_serialno == value)
                {
                    return;
                }

                _serialno = value;
                RaisePropertyChanged("SerialNo");
            }
        }

        private string _fileName;

        public string FileName
        {
            get { return _fileName; }
            set
            {
                if (_fileName == value)
                {
                    return;
                }

                _fileName = value;
                RaisePropertyChanged("FileName");
            }
        }

        /// <summary>
        /// A plain int with no range check, so any value, including negative ones, is stored and
        /// announced.
        /// </summary>
        private int _fileSide;

        public int FileSide
        {
            get { return _fileSide; }
            set
            {
                if (_fileSide == value)
                {
                    return;
                }

                _fileSide = value;
                RaisePropertyChanged("FileSide");
            }
        }

        private double _distance;

        public double Distance
        {
            get { return _distance; }
            set
            {
                // The comparison is exact: a value that differs only in its last bit still
                // notifies. NaN never equals itself, so assigning NaN raises a notification every
                // time.
                if (_distance == value)
                {
                    return;
                }

                _distance = value;
                RaisePropertyChanged("Distance");
            }
        }

        private double _current;

        public double Current
        {
            get { return _current; }
            set
            {
                if (_current == value)
                {
                    return;
                }

                _current = value;
                RaisePropertyChanged("Current");
            }
        }

        private double _voltage;

        public double Voltage
        {
            get { return _voltage; }
            set
            {
                if (_voltage == value)
                {
                    return;
                }

                _voltage = value;
                RaisePropertyChanged("Voltage");
            }
        }

        private double _ambientTemperature;

        public double AmbientTemperature
        {
            get { return _ambientTemperature; }
            set
            {
                if (_ambientTemperature == value)
                {
                    return;
                }

                _ambientTemperature = value;
                RaisePropertyChanged("AmbientTemperature");
            }
        }

        /// <summary>
        /// Kept as text rather than as separate numbers, so no parsing or checking happens here.
        /// </summary>
        private string _resolution;

        public string Resolution
        {
            get { return _resolution; }
            set
            {
                if (_resolution == value)
                {
                    return;
                }

                _resolution = value;
                RaisePropertyChanged("Resolution");
            }
        }

        /// <summary>
        /// A bare double, so any unit or scaling comes from whoever sets it.
        /// </summary>
        private double _fileSize;

        public double FileSize
        {
            get { return _fileSize; }
            set
            {
                if (_fileSize == value)
                {
                    return;
                }

                _fileSize = value;
                RaisePropertyChanged("FileSize");
            }
        }

        private DateTime _creationTime;

        public DateTime CreationTime
        {
            get { return _creationTime; }
            set
            {
                // DateTime equality compares ticks only. The same ticks with a different Kind
                // count as unchanged, so the new Kind is not stored and no notification is sent.
                if (_creationTime == value)
                {
                    return;
                }

                _creationTime = value;
                RaisePropertyChanged("CreationTime");
            }
        }

        private DateTime _lastWriteTime;


        public DateTime LastWriteTime
        {
            get { return _lastWriteTime; }
            set
            {
                if (_lastWriteTime == value)
                {
                    return;
                }

                _lastWriteTime = value;
                RaisePropertyChanged("LastWriteTime");
            }
        }
    }
}
