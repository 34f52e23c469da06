/*
 * Holds a colour as integer hue, saturation and lightness, built from a System.Drawing colour, a
 * WPF colour, or three numbers. Every constructor assigns through the properties. Each setter
 * clamps its input, so stored values stay within 0–360 for hue and 0–100 for saturation and
 * lightness.
 */
using System.Drawing;

namespace Alrizo.Brand.Interfaces
{
   public class HSL
   {
      #region Instance Variables

      private int _hue;

      private int _lightness;

      private int _saturation;

      #endregion Instance Variables

      #region Properties

      public int Hue
      {
         get
         {
            return _hue;
         }

         set
         {
            // Out-of-range values are clamped, not wrapped: -30 becomes 0 and 400 becomes 360, not
            // 40.
            if (value < 0)
            {
               _hue = 0;
            }
            else if (value > 360)
            {
               _hue = 360;
            }
            else
            {
               _hue = value;
            }
         }
      }

      public int Saturation
      {
         get
         {
            return _saturation;
         }

         set
         {
            // Values are percentages, so 150 is stored as 100.
            if (value < 0)
            {
               _saturation = 0;
            }
            else if (value > 100)
            {
               _saturation = 100;
            }
            else
            {
               _saturation = value;
            }
         }
      }

      public int Lightness
      {
         get
         {
            return _lightness;
         }

         set
         {
            if (value < 0)
            {
               _lightness = 0;
            }
            else if (value > 100)
            {
               _lightness = 100;
            }
            else
            {
               _lightness = value;
            }
         }
      }

      #endregion Properties

      #region Methods

      /// <summary>
      /// GetHue gives degrees, while GetSaturation and GetBrightness give fractions from 0 to 1.
      /// These are scaled by 100 and truncated, so a brightness of 0.456 becomes 45.
      /// </summary>
      public HSL(Color color) :
         this((int)color.GetHue(), (int)(color.GetSaturation() * 100), (int)(color.GetBrightness() * 100))
      {
      }

      /// <summary>
      /// The WPF colour is copied channel by channel into a System.Drawing colour. Alpha is carried
      /// over but plays no part in the result.
      /// </summary>
      public HSL(System.Windows.Media.Color color) :
         this(Color.FromArgb(color.A, color.R, color.G, color.B))
      {
      }

      public HSL(int hue, int saturation, int lightness)
      {
         Hue = hue;
         Saturation = saturation;
         Lightness = lightness;
      }

      public override string ToString()
      {
         return (string.Format("H:{0} S:{1} L:{2}", Hue, Saturation, Lightness));
      }

      #endregion Methods
   }
}
