/*
 * Swaps an Image's picture for a greyscale copy when the control is disabled, and restores it when
 * it is enabled again. The static constructor hooks IsEnabled changes to one callback. On disable,
 * the callback reloads the bitmap from the source's string form and wraps it in a Gray32Float
 * conversion. On enable, it unwraps that conversion. Any exception is swallowed.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace RalroTia.Windows.Controls.ProjectExplorer
{
    public class AutoGreyableImage : Image
    {
        static AutoGreyableImage()
        {
            IsEnabledProperty.OverrideMetadata(typeof(AutoGreyableImage),
                new FrameworkPropertyMetadata(true, new PropertyChangedCallback(OnAutoGreyScaleImageIsEnabledPropertyChanged)));
        }

        private static void OnAutoGreyScaleImageIsEnabledPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            AutoGreyableImage autoGreyScaleImg = source as AutoGreyableImage;
            bool isEnabled = Convert.ToBoolean(args.NewValue);
            try
            {
                {
                    if (autoGreyScaleImg != null && autoGreyScaleImg.Source != null)
                    {
                        if (!isEnabled)
                        {
                            // The bitmap is rebuilt from Source.ToString(). If that string is not
                            // an absolute URI, the Uri constructor throws and the catch leaves the
                            // image untouched.
                            BitmapImage bmp = new BitmapImage(new Uri(autoGreyScaleImg.Source.ToString()));
                            autoGreyScaleImg.Source = new FormatConvertedBitmap(bmp,
                                PixelFormats.Gray32Float,
                                null,
                                0);
                            // Gray32Float carries no alpha channel, so the original bitmap is used
                            // as an opacity mask to keep its transparent areas see-through.
                            autoGreyScaleImg.OpacityMask = new ImageBrush(bmp);
                        }
                        else
                        {
                            // This cast expects the FormatConvertedBitmap set on disable. Any
                            // other source type throws here, and the catch swallows it.
                            autoGreyScaleImg.Source = ((FormatConvertedBitmap)autoGreyScaleImg.Source).Source;
                            autoGreyScaleImg.OpacityMask = null;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
        }
    }
}
