/*
 * Event data for a string callback: a success flag, the returned or error text, the sender's nick
 * and user name, and an optional time.
 */
using System;

public class XMPPmethodsStringCallBackArgs : EventArgs
	{
    string fromNick;
    bool result;
    string returnString;
    string errorString;
    string fromUserName;
    /// <summary>
    /// Nullable, so a result can carry no time at all.
    /// </summary>
    DateTime? returnTime;

    /// <summary>
    /// Until set, Result is false and every string and ReturnTime are null.
    /// </summary>
    public XMPPmethodsStringCallBackArgs()
    {
         
    }
     
    public bool Result { get => result; set => result = value; }
     
    public string ErrorString { get => errorString; set => errorString = value; }
     
    public string FromNick { get => fromNick; set => fromNick = value; }
     
    public string FromUserName { get => fromUserName; set => fromUserName = value; }
     
    public string ReturnString { get => returnString; set => returnString = value; }
     
    public DateTime? ReturnTime { get => returnTime; set => returnTime = value;  }
}
