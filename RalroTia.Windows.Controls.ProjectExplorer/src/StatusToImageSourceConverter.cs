/*
 * Maps a position status to one of three status icons and back. The static constructor loads the
 * icons once from application pack resources into static fields. Convert returns the cached icon
 * for a status, and ConvertBack compares an incoming image against those same instances. Any value
 * it cannot map becomes DependencyProperty.UnsetValue.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace RalroTia.Windows.Controls.ProjectExplorer
{
    /// <summary>
    /// Converts a position status into the matching status icon.
    /// </summary>
    [ValueConversion(typeof(SellaVia.Data.PositionStatus), typeof(ImageSource))]
    internal class StatusToImageSourceConverter : IValueConverter
    {
        #region Fields

        /// <summary>
        /// Shared by every converter instance and set only in the static constructor; an image
        /// stays null if its load, or an earlier one, throws.
        /// </summary>
        private static readonly ImageSource OK;
        private static readonly ImageSource UNCALCULATED;
        private static readonly ImageSource ERROR;

        #endregion

        #region Constructors

        /// <summary>
        /// Static constructor reading the images from embedded resources.
        /// </summary>
        static StatusToImageSourceConverter()
        {
            if (OK == null || UNCALCULATED == null || ERROR == null)
            {
                // Loads run in order with the exceptions swallowed, so a failure on the second URI
                // leaves OK set and the other two null.
                try
                {
                    //read images here
                    OK = (ImageSource)new ImageSourceConverter().ConvertFromString("pack://application:,,,/RalroTia.Windows.Controls.ProjectExplorer;component/Images/Ready.ico");
                    UNCALCULATED = (ImageSource)new ImageSourceConverter().ConvertFromString("pack://application:,,,/RalroTia.Windows.Controls.ProjectExplorer;component/Images/unknown.ico");
                    ERROR = (ImageSource)new ImageSourceConverter().ConvertFromString("pack://application:,,,/RalroTia.Windows.Controls.ProjectExplorer;component/Images/Attention.ico");
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion

        #region Methods

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is SellaVia.Data.PositionStatus status)
            {
                switch (status)
                {
                    case SellaVia.Data.PositionStatus.Ok:
                        return OK;
                    case SellaVia.Data.PositionStatus.Uncalculated:
                        return UNCALCULATED;
                    case SellaVia.Data.PositionStatus.Error:
                        return ERROR;
                    // Status values other than these three fall through to UnsetValue.
                    default:
                        break;
                }
            }

            // A null or non-status input returns UnsetValue, so the binding uses its FallbackValue
            // or the property's default instead.
            return DependencyProperty.UnsetValue;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Equals matches the cached objects, so round-tripping works: Convert(Error) returns
            // ERROR, and passing ERROR back yields Error.
            if (Equals(value, OK))
            {
                return SellaVia.Data.PositionStatus.Ok;
            }

            if (Equals(value, UNCALCULATED))
            {
                return SellaVia.Data.PositionStatus.Uncalculated;
            }

            if (Equals(value, ERROR))
            {
                return SellaVia.Data.PositionStatus.Error;
            }

            return DependencyProperty.UnsetValue;
        }

        #endregion

        #endregion
    }
}
