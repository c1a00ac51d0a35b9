/*
 * Holds infrared display and measurement settings as bindable properties on an MVVM Light
 * ViewModelBase, so a bound view refreshes when a value changes. Most setters hand the stored
 * field to Set, which compares, assigns and raises PropertyChanged with the matching name
 * constant. The distance and environment group at the end mostly does the same
 * compare-assign-raise steps by hand. MaxTempRange and MinTempRange are read-only and fixed at 70
 * and 20. GainFactor is a plain auto-property that notifies nothing. Default values come from the
 * field initializers, and no setter checks ranges, so any value is stored as given.
 */
using GalaSoft.MvvmLight;

namespace PCB_Client
{
    public class InfraredParamModel : ViewModelBase
    {
        #region pattern ARGB IR
        /// <summary>
        /// Each name constant must match its property's name exactly, since it is the name sent in
        /// PropertyChanged; with a mismatch, bindings to the property would not refresh.
        /// </summary>
        public const string PatternIndexPropertyName = "PatternIndex";
        private int _patternIndex;
        public int PatternIndex
        {
            get
            {
                return _patternIndex;
            }

            set
            {
                // Set compares the old and new value with the default equality comparer; only when
                // they differ does it assign the field and raise PropertyChanged, and its bool
                // result is ignored here. The false argument means no extra Messenger broadcast is
                // sent.
                Set<int>(PatternIndexPropertyName, ref _patternIndex, value, false);

            }
        }

        public const string PalettePropertyName = "Palette";
        private int palette;

        /// <summary>
        /// Gets/sets Palette Property.
        /// </summary>
        public int Palette
        {
            get
            {
                return this.palette;
            }
            set
            {
                Set<int>(
                    PalettePropertyName,
                    ref this.palette,
                    value,
                    false);
            }
        }

        public const string WideTempAutoPropertyName = "WideTempAuto";
        /// <summary>
        /// Starts as true, unlike the other flags and numbers in this class, which start at their
        /// initializers or zero.
        /// </summary>
        private bool wideTempAuto = true;

        /// <summary>
        /// Gets/sets WideTempAuto Property.
        /// </summary>
        public bool WideTempAuto
        {
            get
            {
                return this.wideTempAuto;
            }
            set
            {
                Set<bool>(
                    WideTempAutoPropertyName,
                    ref this.wideTempAuto,
                    value,
                    false);
            }
        }

        public const string WideLowerTempPropertyName = "WideLowerTemp";
        /// <summary>
        /// The default of 20 equals MinTempRange, and WideUpperTemp's default of 70 equals
        /// MaxTempRange, so a new instance starts with its window set to the full fixed range.
        /// </summary>
        private double _wideLowerTemp = 20;
        /// <summary>
        /// Gets/sets WideLowerTemp Property.
        /// </summary>
        public double WideLowerTemp
        {
            get
            {
                return _wideLowerTemp;
            }
            set
            {
                Set<double>(WideLowerTempPropertyName, ref _wideLowerTemp, value, false);
            }
        }

        public const string WideUpperTempPropertyName = "WideUpperTemp";
        private double _wideUpperTemp = 70;
        /// <summary>
        /// Gets/sets WideUpperTemp Property.
        /// </summary>
        public double WideUpperTemp
        {
            get
            {
                return _wideUpperTemp;
            }
            set
            {
                Set<double>(WideUpperTempPropertyName, ref _wideUpperTemp, value, false);
            }
        }

        public const string WideMinTempPropertyName = "WideMinTemp";
        /// <summary>
        /// No initializer, so WideMinTemp and WideMaxTemp both start at 0.0 and are separate from
        /// WideLowerTemp and WideUpperTemp.
        /// </summary>
        private double wideMinTemp;
        /// <summary>
        /// Gets/sets WideMinTemp Property.
        /// </summary>
        public double WideMinTemp
        {
            get
            {
                return this.wideMinTemp;
            }
            set
            {
                Set<double>(WideMinTempPropertyName, ref this.wideMinTemp, value, false);
            }
        }

        public const string WideMaxTempPropertyName = "WideMaxTemp";
        private double wideMaxTemp;
        /// <summary>
        /// Gets/sets WideMaxTemp Property.
        /// </summary>
        public double WideMaxTemp
        {
            get
            {
                return this.wideMaxTemp;
            }
            set
            {
                Set<double>(WideMaxTempPropertyName, ref this.wideMaxTemp, value, false);
            }
        }

        public const string MaxTempRangePropertyName = "MaxTempRange";
        /// <summary>
        /// This field is assigned only by its initializer and the property has no setter, so
        /// MaxTempRange always reads 70 and nothing in this class raises MaxTempRangePropertyName;
        /// the same holds for MinTempRange at 20.
        /// </summary>
        private double _maxTempRangeProperty = 70;
        /// <summary>
        /// Gets MaxTempRange Property.
        /// </summary>
        public double MaxTempRange
        {
            get
            {
                return _maxTempRangeProperty;
            }
        }

        public const string MinTempRangePropertyName = "MinTempRange";
        private double _minTempRangeProperty = 20;

        /// <summary>
        /// Gets MinTempRange Property.
        /// </summary>
        public double MinTempRange
        {
            get
            {
                return _minTempRangeProperty;
            }
        }

        public const string StrengthValuePropertyName = "StrengthValue";
        /// <summary>
        /// Starts at 50, midway between StrengthMinimum (0) and StrengthMaximum (100); the setters
        /// do not clamp, so a value outside those bounds is stored unchanged.
        /// </summary>
        private double strengthValue = 50;

        /// <summary>
        /// Gets/sets StrengthValue Property.
        /// </summary>
        public double StrengthValue
        {
            get
            {
                return this.strengthValue;
            }
            set
            {
                Set<double>(
                    StrengthValuePropertyName,
                    ref this.strengthValue,
                    value,
                    false);
            }
        }

        public const string StrengthMaximumPropertyName = "StrengthMaximum";
        private double strengthMaximum=100;

        /// <summary>
        /// Gets/sets StrengthMaximum Property.
        /// </summary>
        public double StrengthMaximum
        {
            get
            {
                return this.strengthMaximum;
            }
            set
            {
                Set<double>(
                    StrengthMaximumPropertyName,
                    ref this.strengthMaximum,
                    value,
                    false);
            }
        }

        public const string StrengthMinimumPropertyName = "StrengthMinimum";
        private double strengthMinimum;

        /// <summary>
        /// Gets/sets StrengthMinimum Property.
        /// </summary>
        public double StrengthMinimum
        {
            get
            {
                return this.strengthMinimum;
            }
            set
            {
                Set<double>(
                    StrengthMinimumPropertyName,
                    ref this.strengthMinimum,
                    value,
                    false);
            }
        }

        public const string EmissivityPropertyName = "Emissivity";
        /// <summary>
        /// Emissivity starts at 0.0 until a caller assigns it.
        /// </summary>
        private double emissivity;

        /// <summary>
        /// Gets/sets Emissivity Property.
        /// </summary>
        public double Emissivity
        {
            get
            {
                return this.emissivity;
            }
            set
            {
                Set<double>(
                    EmissivityPropertyName,
                    ref this.emissivity,
                    value,
                    false);
            }
        }

        /// <summary>
        /// As an auto-property, GainFactor raises no PropertyChanged, so a bound view does not see
        /// changes made in code.
        /// </summary>
        public double GainFactor { set; get; }


        #endregion


        #region  Sensor Distance and temperature params
        public const string DistancePropertyName = "Distance";
        /// <summary>
        /// This group stores float rather than double; Distance still uses Set, while the
        /// properties after it compare and raise by hand.
        /// </summary>
        private float _distance;
        public float Distance
        {
            get
            {
                return _distance;
            }
            set
            {
                Set<float>(DistancePropertyName, ref _distance, value, false);
            }
        }

        public const string HumidityPropertyName = "Humidity";
        private float _humidity;
        public float Humidity
        {
            get
            {
                return _humidity;
            }
            set
            {
                // An exact float comparison: setting 0.5f twice raises the event once. Because NaN
                // never equals itself, assigning NaN raises the event every time.
                if (_humidity == value)
                {
                    return;
                }
                _humidity = value;
                // The field is stored before the event is raised, so a handler that reads Humidity
                // gets the new value.
                RaisePropertyChanged(HumidityPropertyName);
            }
        }

        /// <summary>
        /// WinTemp, WinTrans, AtmTemp, AtmTrans and BkgTemp repeat the Humidity setter's steps,
        /// each raising only its own name constant.
        /// </summary>
        public const string WinTempPropertyName = "WinTemp";
        private float _winTemp;
        public float WinTemp
        {
            get
            {
                return _winTemp;
            }
            set
            {
                if (_winTemp == value)
                {
                    return;
                }
                _winTemp = value;
                RaisePropertyChanged(WinTempPropertyName);
            }
        }

        public const string WinTransPropertyName = "WinTrans";
        private float _winTrans;
        public float WinTrans
        {
            get
            {
                return _winTrans;
            }
            set
            {
                if (_winTrans == value)
                {
                    return;
                }
                _winTrans = value;
                RaisePropertyChanged(WinTransPropertyName);
            }
        }

        public const string AtmTempPropertyName = "AtmTemp";
        private float _atmTemp;
        public float AtmTemp
        {
            get
            {
                return _atmTemp;
            }
            set
            {
                if (_atmTemp == value)
                {
                    return;
                }
                _atmTemp = value;
                RaisePropertyChanged(AtmTempPropertyName);
            }
        }


        public const string AtmTransPropertyName = "AtmTrans";
        private float _atmTrans;
        public float AtmTrans
        {
            get
            {
                return _atmTrans;
            }
            set
            {
                if (_atmTrans == value)
                {
                    return;
                }
                _atmTrans = value;
                RaisePropertyChanged(AtmTransPropertyName);
            }
        }

        public const string BkgTempPropertyName = "BkgTemp";
        private float _bkgTemp;
        public float BkgTemp
        {
            get
            {
                return _bkgTemp;
            }
            set
            {
                if (_bkgTemp == value)
                {
                    return;
                }
                _bkgTemp = value;
                RaisePropertyChanged(BkgTempPropertyName);
            }
        }
        #endregion


    }
}
