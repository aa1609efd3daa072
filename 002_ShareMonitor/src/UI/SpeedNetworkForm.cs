/*
 * Point types with two Y coordinates per X; the sample form also stores a value and timestamp.
 */
namespace ShareMonitor.UI;

using System;
using System.Timers;
using System.Drawing.Drawing2D;

internal struct PointPair
{
    public int X;
    public int Y1;
    public int Y2;
}

internal struct SpeedCoordinatesValue
{
    public int X;
    public int Y1;
    public int Y2;
    public float Value;
    public DateTime time;
}
