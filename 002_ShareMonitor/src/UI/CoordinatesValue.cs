/*
 * One plotted sample: X/Y position, its measured value and its timestamp.
 */
namespace ShareMonitor.UI;

using System;
using System.Timers;
using System.Drawing.Drawing2D;
using ShareMonitor.Data;

internal struct CoordinatesValue
{
    public int X;
    public int Y;
    public float Value;
    public DateTime time;
}
