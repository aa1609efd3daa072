/*
 * Declares a ping completion callback type and the outcomes a ping attempt can report.
 */
namespace ShareMonitor.Performance;

using System;
using System.Net.NetworkInformation;

public delegate void PingCompletedEventHandler(object sender, EventArgs e);

public enum PingResult
{ 
    HostNotFound,
    ErrorMakingPacket,
    ErrorSendingPacket,
    HostNotResponding,
    TimeOut,
    Success,
    Error
}
