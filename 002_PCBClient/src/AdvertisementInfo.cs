/*
 * Holds the picture name and hyperlink text for one advertisement entry as a bindable view model.
 * Each setter stores the value and raises PropertyChanged with the matching name constant, so
 * bound views update. Both properties start as empty strings, not null.
 */
using GalaSoft.MvvmLight;

namespace PCB_Client
{
    public class AdvertisementInfo : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// The <see cref="PictureName" /> property's name.
        /// </summary>
        public const string PictureNamePropertyName = "PictureName";

        private string _pictureName = string.Empty;

        /// <summary>
        /// 图片名称
        /// </summary>
        public string PictureName
        {
            get
            {
                return _pictureName;
            }

            set
            {
                // Unchanged values raise no notification. String equality compares content, so
                // assigning an equal string raises nothing, while null differs from the empty
                // default and does raise.
                if (_pictureName == value)
                {
                    return;
                }

                _pictureName = value;
                RaisePropertyChanged(PictureNamePropertyName);
            }
        }

        /// <summary>
        /// The <see cref="HyperLinkContent" /> property's name.
        /// </summary>
        public const string HyperLinkContentPropertyName = "HyperLinkContent";

        private string _hyperLinkContent = string.Empty;

        /// <summary>
        /// 广告中心超链接的URL内容
        /// </summary>
        public string HyperLinkContent
        {
            get
            {
                return _hyperLinkContent;
            }

            set
            {
                if (_hyperLinkContent == value)
                {
                    return;
                }

                _hyperLinkContent = value;
                RaisePropertyChanged(HyperLinkContentPropertyName);
            }
        }

        #endregion
    }
}
