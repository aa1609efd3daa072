/*
 * Pairs a control with the text it had when this object was built, plus a lower and an upper
 * integer. All of these are read-only afterwards, so Original keeps that text even if the
 * control's Text changes later. A null label makes the constructor throw.
 */
using System;
using System.Windows.Forms;

namespace ShareMonitor.UI
{
   public class HeadStringInfo
   {
      private string original = String.Empty;
      private Control processLabel;
      private int lowerLimit;
      private int upperLimit;

      public string Original
      {
         get { return original; }
      }
      public Control ProcessLabel
      {
         get { return processLabel; }
      }
      public int LowerLimit
      {
         get { return lowerLimit; }
      }
      public int UpperLimit
      {
         get { return upperLimit; }
      }

      public HeadStringInfo(Control label, int lower, int upper)
      {
         original = label.Text;
         processLabel = label;
         lowerLimit = lower;
         upperLimit = upper;
      }
   }
}
