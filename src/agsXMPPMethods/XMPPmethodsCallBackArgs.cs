using System;
using System.Collections.Generic;
using agsXMPPMethods;

/// <summary>
/// What a call of agsXMPPmethods reports: whether it worked, and why not.
/// </summary>
public class XMPPmethodsCallBackArgs : EventArgs
{
    public bool Result { get; set; }

    public string ErrorString { get; set; }
}

/// <summary>
/// Contacts or room occupants, with what changed for each.
/// </summary>
public class XMPPmethodsRostersCallBackArgs : XMPPmethodsCallBackArgs
{
    public List<RosterUser> ResultData { get; set; }
}

/// <summary>
/// One contact's profile (vCard).
/// </summary>
public class XMPPmethodsRosterInformationCallBackArgs : XMPPmethodsCallBackArgs
{
    public RosterUser ResultData { get; set; }
}

/// <summary>
/// A request to answer: a friend request, a room invitation, a file offer or a whiteboard message.
/// </summary>
public class XMPPmethodsApplicationsCallBackArgs : XMPPmethodsCallBackArgs
{
    public ApplicationObj ResultData { get; set; }
}

/// <summary>
/// A file transfer's progress, or why it stopped (ErrorStr "Refuse" or "Cancel").
/// </summary>
public class XMPPmethodsProgressCallBackArgs : EventArgs
{
    public bool Result { get; set; }

    public string ErrorStr { get; set; }

    public double Percent { get; set; }

    /// <summary>Bytes a second, as "12.5 KB/s".</summary>
    public string Rate { get; set; }

    public string Transmitted { get; set; }

    /// <summary>Time left, as "05s" or "01m 05s".</summary>
    public string Remaining { get; set; }
}
