/*
 * Picks the icon for a volume or mute button from seven bound values and returns it as a
 * BitmapImage. Convert checks the value types and then branches on dial-in, then meeting
 * connected, then not connected, with pressed and hover states inside each branch. Idle states use
 * a composite file name built by GenerateFormatedImage. Each resolved path is cached per converter
 * instance, and ConvertBack returns null.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace RenveDex.Converters
{
    public class VolumeQualityToImagePathConverter : IMultiValueConverter
    {
        /// <summary>
        /// Keyed by relative path. Each distinct path creates one BitmapImage, which later calls on
        /// this instance reuse. Entries are never removed here.
        /// </summary>
        private Dictionary<string, BitmapImage> images = new Dictionary<string, BitmapImage>();

        #region Public Methods

        /// <summary>
        /// The values arrive in this order: volume (int), quality (int), meeting connected, mute
        /// action, dial-in, hover, pressed. A volume of -1 is treated as muted, and a quality below
        /// 2 selects the no-signal images.
        /// </summary>
        public Object Convert(Object[] values, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // If any value is not of its expected type, such as WPF's UnsetValue from a binding
            // that has not resolved, UnsetValue is returned so the target falls back to its
            // default.
            if (!(values[0] is int) || !(values[1] is int) || !(values[2] is bool) || !(values[3] is bool)
                || !(values[4] is bool) || !(values[5] is bool) || !(values[6] is bool))
            {
                return DependencyProperty.UnsetValue;
            }

            int volume = (int)values[0];
            int quality = (int)values[1];
            bool isMeetingConnected = (bool)values[2];
            bool muteAction = (bool)values[3];
            bool isDialIn = (bool)values[4];
            bool isHover = (bool)values[5];
            bool isPressed = (bool)values[6];

            string imagePath;
            // Dial-in is checked before connection state, and quality is ignored on this path.
            if (isDialIn)
            {
                // When muted on dial-in, one image is shown whatever the hover or pressed state.
                if (volume == -1)
                {
                    imagePath = "../Images/dial-in-muted.png";
                }
                else
                {
                    if (isPressed)
                    {
                        imagePath = "../Images/dial-in-muted-press.png";
                    }
                    else if (isHover)
                    {
                        imagePath = "../Images/dial-in-muted-hover.png";
                    }
                    else imagePath = "../Images/dial-in-" + volume.ToString() + ".png";
                }
            }
            else if (isMeetingConnected)
            {
                // Pressed is tested before hover, so the press image wins when both are true.
                if (isPressed)
                {
                    if (volume == -1)
                    {
                        // Quality 0 or 1 gives the no-signal variant, and 2 or more gives the
                        // normal one. The muted state shows the "unmute" image and the unmuted
                        // state shows the "mute" image.
                        if (quality < 2)
                        {
                            imagePath = "../Images/volume-no-signal-muted-press.png";
                        }
                        else imagePath = "../Images/volume-unmute-press.png";
                    }
                    else
                    {
                        if (quality < 2)
                        {
                            imagePath = "../Images/volume-no-signal-press.png";
                        }
                        else imagePath = "../Images/volume-mute-press.png";
                    }
                }
                else if (isHover)
                {
                    if (volume == -1)
                    {
                        if (quality < 2)
                        {
                            imagePath = "../Images/volume-no-signal-muted-hover.png";
                        }
                        else imagePath = "../Images/volume-unmute-hover.png";
                    }
                    else
                    {
                        if (quality < 2)
                        {
                            imagePath = "../Images/volume-no-signal-hover.png";
                        }
                        else imagePath = "../Images/volume-mute-hover.png";
                    }
                }
                else
                {
                    if (volume == -1)
                    {
                        if (quality < 2)
                            imagePath = "../Images/volume-no-signal-muted.png";
                        else imagePath = "../Images/volume-muted-dark.png";
                    }
                    else
                    {
                        // Only the idle, unmuted, connected state uses the composite image here.
                        imagePath = GenerateFormatedImage(volume, quality);
                    }
                }
            }
            else // not connected
            {
                if (volume != -1)
                {
                    // Press and hover images are used only when muteAction is false. Otherwise the
                    // composite image is shown.
                    if (isPressed && muteAction == false)
                    {
                        if (quality < 2)
                            imagePath = "../Images/volume-no-signal-press.png";
                        else imagePath = "../Images/volume-mute-press.png";
                    }
                    else if (isHover && muteAction == false)
                    {
                        if (quality < 2)
                            imagePath = "../Images/volume-no-signal-hover.png";
                        else imagePath = "../Images/volume-mute-hover.png";
                    }
                    else imagePath = GenerateFormatedImage(volume, quality);
                }
                else
                {
                    // A muted volume gives, for example, "../Images/cs_-1_2_1.png".
                    imagePath = GenerateFormatedImage(volume, quality);
                }

            }

            if (!images.ContainsKey(imagePath))
            {
                // The URI is built with RelativeOrAbsolute because every path here starts with
                // "../".
                images.Add(imagePath, new BitmapImage(new Uri(imagePath, UriKind.RelativeOrAbsolute)));
            }

            return images[imagePath];

        }

        /// <summary>
        /// The muted flag is 1 only for volume -1. For example, volume 5 and quality 3 give
        /// "../Images/cs_5_3_0.png".
        /// </summary>
        private string GenerateFormatedImage(int volume, int quality)
        {
            string path = string.Empty;

            int isMuted = volume == -1 ? 1 : 0;
            path = "../Images/cs_" + volume.ToString() + "_" + quality.ToString() + "_" + isMuted.ToString() + ".png";

            return path;
        }

        /// <summary>
        /// Conversion is one-way, so this always returns null.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion Public Methods
    }
}
