/*
 * Wraps one agsXMPP client connection in a single facade for a desktop client: login and status, a
 * local roster with vCards, one-to-one chat with typing notices, a whiteboard protocol carried
 * inside chat messages, file transfer over SOCKS5 bytestreams, and multi-user chat rooms. Callers
 * set the public delegate fields, then call public methods, and the connection's events are routed
 * into private handlers. These handlers update shared state (RosterDic, ConferenceDic, the
 * whiteboard masters and participants, the m_ transfer fields) and then raise the matching
 * delegate. Many requests are answered later through IqGrabber callbacks, so most operations are
 * split into a sending method and a result method. Failures are written to a per-day log file and
 * are often also reported through _ErrorCallBack.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using agsXMPP;
using agsXMPP.Collections;
using agsXMPP.net;
using agsXMPP.protocol.client;
using agsXMPP.protocol.extensions.bytestreams;
using agsXMPP.protocol.extensions.chatstates;
using agsXMPP.protocol.extensions.featureneg;
using agsXMPP.protocol.extensions.si;
using agsXMPP.protocol.iq.register;
using agsXMPP.protocol.iq.roster;
using agsXMPP.protocol.iq.vcard;
using agsXMPP.protocol.x.data;
using agsXMPP.protocol.x.muc;
using agsXMPP.protocol.x.muc.iq.owner;
using agsXMPP.Xml.Dom;
using agsXMPPMethods;

public class agsXMPPmethods
{
	
	/// <summary>
	/// Whiteboard session state for this client. Masters holds the bare jids that started the
	/// request or session, Participants holds those who joined, and both are keyed by bare jid.
	/// </summary>
	private class WhiteBoardUser
	{

		/// <summary>
		/// None means there is no session, Asking means a request is pending in either direction,
		/// and Sharing means a session is running.
		/// </summary>
		public enum ProgressType
		{
			None,
			Asking,
			Sharing
		}

		public Dictionary<string, Jid> Masters { get; set; }

		public Dictionary<string, Jid> Participants { get; set; }

		public ProgressType Type { get; set; }

	}
	/// <summary>
	/// Appends timestamped lines to one log file per day, kept in a "log" folder under the
	/// application base directory.
	/// </summary>
	private class Logger
	{

		private const string BaseFileName = "agsXMPPLog";

		private static string LogPath
		{
			get
			{
				// CreateDirectory does nothing if the folder already exists, so it can run on
				// every write.
				System.IO.Directory.CreateDirectory((AppDomain.CurrentDomain.BaseDirectory + "log"));
				// The name joins month, day and year with underscores and no zero padding, and the
				// backslash ties the path to Windows separators.
				return (AppDomain.CurrentDomain.BaseDirectory + ("log\\agsXMPPLog_" + (DateTime.Now.Month + ("_" + (DateTime.Now.Day + ("_" + (DateTime.Now.Year + ".log")))))));
			}
		}

		/// <summary>
		/// Every failure here goes to Debug output only, so logging never throws into the caller;
		/// the finally block closes the writer even after a failed write.
		/// </summary>
		public static void LogMessage(string message)
		{
			System.IO.StreamWriter writer = null;
			try
			{
				FormatMessage(ref message);
				writer = System.IO.File.AppendText(LogPath);
				writer.WriteLine(message);
			}
			catch (Exception exc)
			{
				System.Diagnostics.Debug.WriteLine(exc.Message);
			}
			finally
			{
				if ((null != writer))
				{
					writer.Close();
				}
			}
		}

		private static void FormatMessage(ref string message)
		{
			int pid = Process.GetCurrentProcess().Id;
			int tid = Thread.CurrentThread.ManagedThreadId;
			// Each line is prefixed with a millisecond timestamp, the process id and the managed
			// thread id, all formatted with the invariant culture.
			message = string.Format(CultureInfo.InvariantCulture, "{0} [pid:{1}] [tid:{2}] - {3}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture), pid, tid, message);
		}
	}
	public delegate void XMPPmethodsRostersCallBack(object sender, XMPPmethodsRostersCallBackArgs e);

	public delegate void XMPPmethodsRosterInformationCallBack(object sender, XMPPmethodsRosterInformationCallBackArgs e);

	public delegate void XMPPmethodsStringCallBack(object sender, XMPPmethodsStringCallBackArgs e);

	public delegate void XMPPmethodsProgressCallBack(object sender, XMPPmethodsProgressCallBackArgs e);

	public delegate void XMPPmethodsApplicationsCallBack(object sender, XMPPmethodsApplicationsCallBackArgs e);

	public delegate void XMPPmethodsCallBack(object sender, XMPPmethodsCallBackArgs e);

	/// <summary>
	/// Public listener slots. A null slot means nobody listens, and every raise in this class
	/// checks for null first, so any of them may be left unset.
	/// </summary>
	public XMPPmethodsCallBack _ErrorCallBack;

	public XMPPmethodsCallBack _LoginCallBack;

	public XMPPmethodsCallBack _RegisterCallBack;

	public XMPPmethodsCallBack _DelRosterCallBack;

	public XMPPmethodsCallBack _ReSendAllStrokeToAllUsers;

	public XMPPmethodsCallBack _DisconnectServerCallBack;

	public XMPPmethodsCallBack _SaveVcardCallBack;

	public XMPPmethodsCallBack _TypingCallBack;

	public XMPPmethodsCallBack _ConferenceSetCallBack;

	public XMPPmethodsCallBack _WhiteBoardRightCallBack;

	public XMPPmethodsRostersCallBack _GetRostersCallBack;

	public XMPPmethodsRostersCallBack _GetOneRosterCallBack;

	public XMPPmethodsRostersCallBack _OneRosterChangeCallBack;

	public XMPPmethodsRostersCallBack _UpdateWhiteBoardUsersCallBack;

	public XMPPmethodsRostersCallBack _ConferenceUsersCallBack;

	public XMPPmethodsRosterInformationCallBack _GetRosterInformationCallBack;

	public XMPPmethodsStringCallBack _MessageReceiveCallBack;

	public XMPPmethodsStringCallBack _ConferenceMessageReceiveCallBack;

	public XMPPmethodsStringCallBack _ConferenceCreateCallBack;

	public XMPPmethodsApplicationsCallBack _ApplicationReceiveCallBack;

	public XMPPmethodsApplicationsCallBack _WhiteBoardAskCallBack;

	public XMPPmethodsProgressCallBack _FileProgressCallBack;

	/// <summary>
	/// Stream session id shared by the SI offer, the bytestream IQs and both SOCKS5 sockets.
	/// SendFile sets it for outgoing files and _xmppCon_OnIq sets it for incoming ones, so only one
	/// transfer's id is held at a time.
	/// </summary>
	private string m_Sid;

	/// <summary>
	/// Sender of the last incoming file offer. It is the SOCKS5 initiator when receiving and the
	/// target of the stream-host reply.
	/// </summary>
	private Jid m_From;

	/// <summary>
	/// Full jid of the outgoing transfer's recipient, used in the offer, the stream-host list and
	/// the activation request.
	/// </summary>
	private Jid m_To;

	private DateTime m_startDateTime;

	private string m_FileName;

	private JEP65Socket _receiveSocks5Socket;

	private JEP65Socket _sendSocks5Socket;

	/// <summary>
	/// Expected size, used for the progress percentage and for the completeness check when the
	/// receive socket closes.
	/// </summary>
	private long m_lFileLength;

	/// <summary>
	/// Running byte count of the current transfer. It is reset to zero when a transfer ends, in
	/// either direction.
	/// </summary>
	private long m_bytesTransmitted;

	private FileStream m_FileStream;

	/// <summary>
	/// Time of the last progress callback, used to space updates about a second apart.
	/// </summary>
	private DateTime m_lastProgressUpdate;

	/// <summary>
	/// The last incoming offer (file, SI element and full IQ). It stays here until
	/// ApproveAskForFiles or RefuseAskForFiles answers it, and a newer offer replaces it.
	/// </summary>
	private agsXMPP.protocol.extensions.filetransfer.File file;

	private SI si;

	private IQ siIq;

	private XmppClientConnection _xmppCon = null;

	private Jid _jid = null;

	/// <summary>
	/// The constructor replaces this value. It is offered as both the jid and the host name of the
	/// bytestream proxy, on port 7777.
	/// </summary>
	private string PROXY = "proxy.server.example";

	private agsXMPP.protocol.x.muc.MucManager muc = null;

	/// <summary>
	/// The room being created. CreateConferenceBack's background thread reads both fields after the
	/// server replies.
	/// </summary>
	private Jid newConferenceJid = null;

	private ConferenceObj newConference = null;

	/// <summary>
	/// Snapshot of the logged-in user. Its FullName becomes the nickname used in rooms.
	/// </summary>
	public RosterUser _loginUser = null;

	public UserStatusType _userType = UserStatusType.Online;

	private WhiteBoardUser _wbUser = new WhiteBoardUser
	{
		Masters = new Dictionary<string, Jid>(),
		Participants = new Dictionary<string, Jid>(),
		Type = WhiteBoardUser.ProgressType.None
	};

	/// <summary>
	/// When false, incoming subscription requests are approved at once without asking the listener.
	/// </summary>
	private bool _isNeedApply = true;

	/// <summary>
	/// Jid of the latest non-room presence sender or whiteboard message sender. ReplyApplication's
	/// roster and whiteboard steps act on this value, so a later presence can change who is
	/// answered.
	/// </summary>
	private Jid _applyJid = null;

	/// <summary>
	/// Contacts keyed by bare jid. Each RosterItem's TextBase64 is used to hold the contact's
	/// UserStatusType as an integer string, which EqualsUserStatus parses.
	/// </summary>
	private Dictionary<string, RosterItem> RosterDic = new Dictionary<string, RosterItem>();

	/// <summary>
	/// Joined rooms keyed by bare room jid. SetStatusChange sends each status change to every room
	/// listed here.
	/// </summary>
	private Dictionary<string, Jid> ConferenceDic = new Dictionary<string, Jid>();

	/// <summary>
	/// Every roster entry announced since login, including removals. It is handed whole to
	/// _GetRostersCallBack when the roster ends.
	/// </summary>
	private List<RosterUser> RostersList = new List<RosterUser>();

	/// <summary>
	/// tempNameList, tempNickNameDic and tempGroupNameDic hold RegisterUser arguments until
	/// OnAccountResult. Nicknames are also read when a pending roster item arrives without a name.
	/// </summary>
	private List<string> tempNameList = new List<string>();

	private Dictionary<string, string> tempNickNameDic = new Dictionary<string, string>();

	private string tempAvatarURL = string.Empty;

	private Dictionary<string, string> tempGroupNameDic = new Dictionary<string, string>();

	/// <summary>
	/// Usernames passed to AddRoster. An entry is dropped when a matching subscribed presence
	/// arrives.
	/// </summary>
	private List<string> subToSelfList = new List<string>();

	/// <summary>
	/// Save directory chosen when accepting a file. An empty value means the default folder next to
	/// the assembly.
	/// </summary>
	private string saveAsPath = string.Empty;

	/// <summary>
	/// isNeed controls whether subscription requests need approval, port is the client port, proxy
	/// is the bytestream proxy host, and loginFrom becomes the XMPP resource.
	/// </summary>
	public agsXMPPmethods(bool isNeed, int port, string proxy, string loginFrom)
	{
		_xmppCon = new XmppClientConnection();
		_xmppCon.AutoAgents = false;
		// AutoPresence sends the initial presence after login, and AutoRoster requests the roster
		// so that items arrive through OnRosterItem and OnRosterEnd.
		_xmppCon.AutoPresence = true;
		_xmppCon.AutoRoster = true;
		_xmppCon.AutoResolveConnectServer = true;
		_xmppCon.Port = port;
		_xmppCon.Resource = loginFrom;
		PROXY = proxy;
		_isNeedApply = isNeed;
		// The room manager shares this connection, so room requests and replies travel over the
		// same stream.
		muc = new agsXMPP.protocol.x.muc.MucManager(_xmppCon);
		try
		{
			// Every handler is attached before any Open call, so no event from the first login is
			// missed.
			_xmppCon.OnRosterItem += new XmppClientConnection.RosterHandler(xmppCon_OnRosterItem);
			_xmppCon.OnPresence += new agsXMPP.protocol.client.PresenceHandler(xmppCon_OnPresence);
			_xmppCon.OnMessage += new agsXMPP.protocol.client.MessageHandler(xmppCon_OnMessage);
			_xmppCon.OnLogin += new ObjectHandler(xmppCon_OnLogin);
			_xmppCon.OnError += new agsXMPP.ErrorHandler(_xmppCon_OnError);
			_xmppCon.OnAuthError += new XmppElementHandler(XmppCon_OnAuthError);
			_xmppCon.OnSocketError += new agsXMPP.ErrorHandler(XmppCon_OnSocketError);
			_xmppCon.OnClose += new ObjectHandler(_xmppCon_OnClose);
			_xmppCon.OnRosterEnd += new ObjectHandler(_xmppCon_OnRosterEnd);
			_xmppCon.OnXmppConnectionStateChanged += new XmppConnectionStateHandler(_xmppCon_OnXmppConnectionStateChanged);
			_xmppCon.OnIq += new agsXMPP.protocol.client.IqHandler(_xmppCon_OnIq);
		}
		catch (Exception exc)
		{
			if ((null != _ErrorCallBack))
			{
				_ErrorCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = exc.Message
				});
			}
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	private void _xmppCon_OnClose(object sender)
	{
	}

	/// <summary>
	/// On a disconnect, all local roster, room and whiteboard lists are cleared before the listener
	/// hears about it, so a listener that queries state sees it empty.
	/// </summary>
	private void _xmppCon_OnXmppConnectionStateChanged(object sender, XmppConnectionState state)
	{
		if ((state == XmppConnectionState.Disconnected))
		{
			InitParam();
			if ((null != _DisconnectServerCallBack))
			{
				_DisconnectServerCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = "Disconnected"
				});
			}
		}
	}

	/// <summary>
	/// username must be a full "user@server" string: its server part becomes the connection's
	/// server. Open returns before login finishes. The outcome arrives later as _LoginCallBack,
	/// with true from xmppCon_OnLogin or false from a socket or auth error. ifRegister asks the
	/// library to create the account first.
	/// </summary>
	public void LoginXMPP(string username, string password, UserStatusType loginType, bool ifRegister)
	{
		try
		{
			_jid = new Jid(username);
			_xmppCon.Password = password;
			_xmppCon.Username = _jid.User;
			_xmppCon.Server = _jid.Server;
			_xmppCon.RegisterAccount = ifRegister;
			// A status not listed here, such as Offline, leaves the previous Show and _userType in
			// place.
			switch (loginType)
			{
				case UserStatusType.Online:
					_userType = UserStatusType.Online;
					_xmppCon.Show = ShowType.NONE;
					break;
				case UserStatusType.Away:
					_userType = UserStatusType.Away;
					_xmppCon.Show = ShowType.away;
					break;
				case UserStatusType.XA:
					_userType = UserStatusType.XA;
					_xmppCon.Show = ShowType.xa;
					break;
				case UserStatusType.Chat:
					_userType = UserStatusType.Chat;
					_xmppCon.Show = ShowType.chat;
					break;
				case UserStatusType.DND:
					_userType = UserStatusType.DND;
					_xmppCon.Show = ShowType.dnd;
					break;
			}
			_loginUser = new RosterUser
			{
				UserName = username, 
				LoginFrom = _xmppCon.Resource, 
				UserType = _userType
			};
			// The connection and login then continue through the connection's events.
			_xmppCon.Open();
		}
		catch (Exception exc)
		{
			if ((null != _ErrorCallBack))
			{
				_ErrorCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = exc.Message
				});
			}
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Reached after authentication. Result true tells the listener that roster and presence events
	/// will follow.
	/// </summary>
	private void xmppCon_OnLogin(object sender)
	{
		try
		{
			if ((null != _LoginCallBack))
			{
				_LoginCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = true, 
					ErrorString = string.Empty
				});
			}
		}
		catch (Exception exc)
		{
			if ((null != _ErrorCallBack))
			{
				_ErrorCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = exc.Message
				});
			}
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Socket and auth failures close the connection and are reported on _LoginCallBack with fixed
	/// texts, so a login screen can tell them apart from the general errors reported at
	/// _xmppCon_OnError.
	/// </summary>
	private void XmppCon_OnSocketError(object sender, Exception ex)
	{
		_xmppCon.Close();
		if ((null != _LoginCallBack))
		{
			_LoginCallBack(this, new XMPPmethodsCallBackArgs
			{
				Result = false, 
				ErrorString = "Socket Error"
			});
		}
	}

	private void XmppCon_OnAuthError(object sender, Element e)
	{
		_xmppCon.Close();
		if ((null != _LoginCallBack))
		{
			_LoginCallBack(this, new XMPPmethodsCallBackArgs
			{
				Result = false, 
				ErrorString = "Auth Error"
			});
		}
	}

	/// <summary>
	/// Any other stream error closes the connection and is reported on _ErrorCallBack with the
	/// exception text.
	/// </summary>
	private void _xmppCon_OnError(object sender, Exception ex)
	{
		_xmppCon.Close();
		if ((null != _ErrorCallBack))
		{
			_ErrorCallBack(this, new XMPPmethodsCallBackArgs
			{
				Result = false, 
				ErrorString = ex.Message
			});
		}
		Logger.LogMessage((ex.Message + "||" + ex.StackTrace));
	}

	/// <summary>
	/// Stores the profile in the server vCard by reusing its slots. Sex goes in Nickname. Teaching
	/// data goes in the home address and in the home voice, fax and cell numbers. School data goes
	/// in the organization, the work address (PostalCode holds School.Photo), Url and the work
	/// voice number. GetRosterInformationResult reads back the same slots, so the two must change
	/// together. The outcome arrives in SaveVcardResult.
	/// </summary>
	public void ChangeMyInformation(RosterUser roster)
	{
		VcardIq viq = new VcardIq(IqType.set);
		// The local FullName changes at once, before the server confirms. Later room joins use it
		// as the nickname.
		_loginUser.FullName = roster.FullName;
		Vcard vCard = new Vcard
		{
			JabberId = _jid,
			Nickname = roster.Sex, 
			Name = new Name(string.Empty, roster.FullName, string.Empty), 
			Fullname = roster.FullName, 
			Birthday = roster.Birthday, 
			Description = roster.Remark, 
			Title = roster.Teach.JobTitle
		};
		vCard.AddEmailAddress(new Email
		{
			Type = EmailType.HOME, 
			UserId = roster.Email
		});
		vCard.AddAddress(new Address
		{
			Location = AddressLocation.HOME, 
			Region = roster.Teach.TeachAge, 
			Locality = roster.Teach.Position, 
			Street = roster.Cultrue, 
			Country = roster.Nation
		});
		vCard.AddTelephoneNumber(new Telephone(TelephoneLocation.HOME, TelephoneType.VOICE, roster.Teach.SubjectName));
		vCard.AddTelephoneNumber(new Telephone(TelephoneLocation.HOME, TelephoneType.FAX, roster.Teach.GradeName));
		vCard.AddTelephoneNumber(new Telephone(TelephoneLocation.HOME, TelephoneType.CELL, roster.Teach.VersionName));
		vCard.Organization = new Organization(roster.School.Name, roster.School.Remark);
		vCard.AddAddress(new Address
		{
			Location = AddressLocation.WORK, 
			Region = roster.School.Province, 
			Locality = roster.School.City, 
			Street = roster.School.Street, 
			Country = roster.School.Country, 
			PostalCode = roster.School.Photo
		});
		vCard.Url = roster.School.Url;
		vCard.AddTelephoneNumber(new Telephone(TelephoneLocation.WORK, TelephoneType.VOICE, roster.School.MapCoord));
		// An empty avatar URL sends no photo element.
		vCard.Photo = (string.IsNullOrEmpty(roster.AvatatUrl) ? null : new Photo(roster.AvatatUrl));
		viq.Vcard = vCard;
		_xmppCon.IqGrabber.SendIq(viq, new IqCB(SaveVcardResult), null);
	}

	/// <summary>
	/// Any reply other than a result, including an error IQ, is reported as a failure with a fixed
	/// text.
	/// </summary>
	private void SaveVcardResult(object sender, IQ iq, object data)
	{
		if ((iq.Type == IqType.result))
		{
			if ((null != _SaveVcardCallBack))
			{
				_SaveVcardCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = true, 
					ErrorString = string.Empty
				});
			}
		}
		else if ((null != _SaveVcardCallBack))
		{
			_SaveVcardCallBack(this, new XMPPmethodsCallBackArgs
			{
				Result = false, 
				ErrorString = "Save Vcard Error"
			});
		}
	}

	/// <summary>
	/// Clears roster, room, whiteboard member and pending-registration data. It leaves
	/// _wbUser.Type, _applyJid, _loginUser and the transfer fields as they are.
	/// </summary>
	private void InitParam()
	{
		_wbUser.Masters.Clear();
		_wbUser.Participants.Clear();
		RosterDic.Clear();
		ConferenceDic.Clear();
		tempAvatarURL = string.Empty;
		tempNameList.Clear();
		tempNickNameDic.Clear();
		tempGroupNameDic.Clear();
		subToSelfList.Clear();
		RostersList.Clear();
	}

	/// <summary>
	/// Closing first and then clearing means events raised during close still see the old roster.
	/// </summary>
	public void LoginOutXMPP()
	{
		try
		{
			_xmppCon.Close();
			InitParam();
		}
		catch (Exception exc)
		{
			if ((null != _ErrorCallBack))
			{
				_ErrorCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = exc.Message
				});
			}
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// The library sends the change request. No callback here reports its result; only an exception
	/// thrown while sending is reported.
	/// </summary>
	public void ChangePassword(string newPsd)
	{
		try
		{
			_xmppCon.ChangePassword(newPsd);
		}
		catch (Exception exc)
		{
			if ((null != _ErrorCallBack))
			{
				_ErrorCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = exc.Message
				});
			}
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Offline or any unlisted status leaves pres null, so nothing is sent.
	/// </summary>
	public void SetStatusChange(UserStatusType type)
	{
		try
		{
			Presence pres = null;
			switch (type)
			{
				case UserStatusType.Online:
					pres = new Presence(ShowType.NONE, "");
					break;
				case UserStatusType.Away:
					pres = new Presence(ShowType.away, "");
					break;
				case UserStatusType.XA:
					pres = new Presence(ShowType.xa, "");
					break;
				case UserStatusType.Chat:
					pres = new Presence(ShowType.chat, "");
					break;
				case UserStatusType.DND:
					pres = new Presence(ShowType.dnd, "");
					break;
			}
			if ((null == pres))
			{
				return;
			}
			// The first send has no To, so the server passes it to subscribed contacts. The same
			// object is then readdressed to each joined room, so rooms see the same show value.
			pres.Type = PresenceType.available;
			_xmppCon.Send(pres);
			foreach (KeyValuePair<string, Jid> kvp in ConferenceDic)
			{
				pres.To = new Jid(kvp.Key);
				_xmppCon.Send(pres);
			}
		}
		catch (Exception exc)
		{
			if ((null != _ErrorCallBack))
			{
				_ErrorCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = exc.Message
				});
			}
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Handles each roster push. A pending outgoing request (none plus ask=subscribe) is stored as
	/// offline. If it has no name, it is named from tempNickNameDic, and a jid never passed through
	/// AddRoster or RegisterUser makes that lookup throw, so the catch logs and drops the item. A
	/// "to" push means the contact accepted our request. Other new items are stored, and removals
	/// are reported or dropped as described below.
	/// </summary>
	private void xmppCon_OnRosterItem(object sender, RosterItem item)
	{
		try
		{
			if (((item.Subscription == SubscriptionType.none) && (item.Ask == AskType.subscribe) && !RosterDic.ContainsKey(item.Jid.Bare)))
			{
				item.Name = (string.IsNullOrEmpty(item.Name) ? tempNickNameDic[item.Jid.Bare] : item.Name);
				item.TextBase64 = ((int)UserStatusType.Offline).ToString();
				RosterDic.Add(item.Jid.Bare, item);
			}
			else if ((item.Subscription == SubscriptionType.to))
			{
				// Approved once: the server answers each approval with another push of this item.
				bool approved = RosterDic.ContainsKey(item.Jid.Bare) && RosterDic[item.Jid.Bare].Subscription == SubscriptionType.both;
				// The stored copy is promoted to both and the contact's own request is approved
				// back, making the subscription mutual. The approved flag limits this to the first
				// such push.
				if (RosterDic.ContainsKey(item.Jid.Bare))
				{
					RosterDic[item.Jid.Bare].Ask = AskType.NONE;
					RosterDic[item.Jid.Bare].Subscription = SubscriptionType.both;
				}
				if (!approved)
					_xmppCon.PresenceManager.ApproveSubscriptionRequest(item.Jid);
			}
			// Only the first group of the item is kept for the listener.
			string group = string.Empty;
			if (item.GetGroups().Count > 0)
			{
				group = ((agsXMPP.protocol.Base.Group)item.GetGroups().Item(0)).Name;
			}
			RosterUser roster = new RosterUser
			{
				UserName = item.Jid.Bare, 
				NickName = item.Name, 
				GroupName = group, 
				AvatatUrl = string.Empty, 
				UserPsd = string.Empty, 
				IsRemove = false, 
				UserType = UserStatusType.Offline, 
				LoginFrom = item.Jid.Resource
			};
			// New non-remove items are stored as offline. A "to" item is stored as both, so later
			// pushes see it as already approved.
			if (((item.Subscription != SubscriptionType.remove) && !RosterDic.ContainsKey(item.Jid.Bare)))
			{
				item.TextBase64 = ((int)UserStatusType.Offline).ToString();
				if ((item.Subscription == SubscriptionType.to))
				{
					item.Ask = AskType.NONE;
					item.Subscription = SubscriptionType.both;
				}
				RosterDic.Add(item.Jid.Bare, item);
			}
			else if ((item.Subscription == SubscriptionType.remove))
			{
				roster.IsRemove = true;
				if (RosterDic.ContainsKey(item.Jid.Bare))
				{
					bool wasPendingRequest = ((RosterDic[item.Jid.Bare].Subscription == SubscriptionType.none) && (RosterDic[item.Jid.Bare].Ask == AskType.subscribe));
					RosterDic.Remove(item.Jid.Bare);
					if (wasPendingRequest)
					{
						return;
					}
				}
				else
				{
					return;
				}
			}
			RostersList.Add(roster);
			List<RosterUser> temp = new List<RosterUser>
			{
				roster
			};
			if ((null != _GetOneRosterCallBack))
			{
				_GetOneRosterCallBack(this, new XMPPmethodsRostersCallBackArgs
				{
					Result = true, 
					ErrorString = string.Empty, 
					ResultData = temp
				});
			}
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// After the roster ends, one vCard request is sent for each stored contact.
	/// _GetRostersCallBack fires before any vCard answer, so avatars arrive later as separate
	/// _GetOneRosterCallBack calls from VcardResult.
	/// </summary>
	private void _xmppCon_OnRosterEnd(object sender)
	{
		try
		{
			IEnumerable<VcardIq> viqs = RosterDic.Select((KeyValuePair<string, RosterItem> kvp) => new VcardIq(IqType.get, kvp.Value.Jid));
			foreach (VcardIq viq in viqs)
			{
				_xmppCon.IqGrabber.SendIq(viq, new IqCB(VcardResult), null);
			}
			if ((null != _GetRostersCallBack))
			{
				_GetRostersCallBack(this, new XMPPmethodsRostersCallBackArgs
				{
					Result = true, 
					ErrorString = string.Empty, 
					ResultData = RostersList
				});
			}
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// The callback entry carries only UserName and AvatatUrl, so the listener must merge it into
	/// the contact with the same UserName. A vCard without a photo ends in the catch and produces
	/// no callback.
	/// </summary>
	private void VcardResult(object sender, IQ iq, object data)
	{
		try
		{
			if ((iq.Type == IqType.result))
			{
				Vcard vCard = iq.Vcard;
				if (((vCard != null) && !string.IsNullOrEmpty(vCard.JabberId.Bare)))
				{
					RosterUser roster = new RosterUser
					{
						UserName = vCard.JabberId.Bare, 
						AvatatUrl = ((Node)vCard.Photo.FirstChild).Value
					};
					List<RosterUser> temp = new List<RosterUser>
					{
						roster
					};
					if ((null != _GetOneRosterCallBack))
					{
						_GetOneRosterCallBack(this, new XMPPmethodsRostersCallBackArgs
						{
							Result = true, 
							ErrorString = string.Empty, 
							ResultData = temp
						});
					}
				}
			}
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// The reply is handled by GetRosterInformationResult, which raises
	/// _GetRosterInformationCallBack.
	/// </summary>
	public void GetRosterInformation(string username)
	{
		Jid fJid = new Jid(username);
		VcardIq viq = new VcardIq(IqType.get, fJid);
		_xmppCon.IqGrabber.SendIq(viq, new IqCB(GetRosterInformationResult), null);
	}

	/// <summary>
	/// Reverses the slot mapping of ChangeMyInformation, turning each missing address, number or
	/// organization into empty strings. An error reply or a reply without a vCard produces no
	/// callback.
	/// </summary>
	private void GetRosterInformationResult(object sender, IQ iq, object data)
	{
		try
		{
			if ((iq.Type == IqType.result))
			{
				Vcard vCard = iq.Vcard;
				if ((null == vCard))
				{
					return;
				}
				RosterUser roster = new RosterUser
				{
					Sex = ((string.IsNullOrEmpty(vCard.Nickname) ? string.Empty : vCard.Nickname)),  
					FullName = ((string.IsNullOrEmpty(vCard.Fullname) ? string.Empty : vCard.Fullname)), 
					Email = ((vCard.GetEmailAddress(EmailType.HOME) == null) ? string.Empty : vCard.GetEmailAddress(EmailType.HOME).UserId), 
					Birthday = vCard.Birthday, 
					Remark = vCard.Description, 
					Teach = new Teach
					{
						JobTitle = vCard.Title
					}
				};
				if ((vCard.GetAddress(AddressLocation.HOME) == null))
				{
					roster.Teach.TeachAge = string.Empty;
					roster.Teach.Position = string.Empty;
					roster.Cultrue = string.Empty;
					roster.Nation = string.Empty;
				}
				else
				{
					roster.Teach.TeachAge = vCard.GetAddress(AddressLocation.HOME).Region;
					roster.Teach.Position = vCard.GetAddress(AddressLocation.HOME).Locality;
					roster.Cultrue = vCard.GetAddress(AddressLocation.HOME).Street;
					roster.Nation = vCard.GetAddress(AddressLocation.HOME).Country;
				}
				roster.Teach.SubjectName = ((vCard.GetTelephoneNumber(TelephoneType.VOICE, TelephoneLocation.HOME) == null) ? string.Empty : vCard.GetTelephoneNumber(TelephoneType.VOICE, TelephoneLocation.HOME).Number);
				roster.Teach.GradeName = ((vCard.GetTelephoneNumber(TelephoneType.FAX, TelephoneLocation.HOME) == null) ? string.Empty : vCard.GetTelephoneNumber(TelephoneType.FAX, TelephoneLocation.HOME).Number);
				roster.Teach.VersionName = ((vCard.GetTelephoneNumber(TelephoneType.CELL, TelephoneLocation.HOME) == null) ? string.Empty : vCard.GetTelephoneNumber(TelephoneType.CELL, TelephoneLocation.HOME).Number);
				roster.School = new School();
				if ((vCard.Organization == null))
				{
					roster.School.Name = string.Empty;
					roster.School.Remark = string.Empty;
				}
				else
				{
					roster.School.Name = vCard.Organization.Name;
					roster.School.Remark = vCard.Organization.Unit;
				}
				if ((vCard.GetAddress(AddressLocation.WORK) == null))
				{
					roster.School.Province = string.Empty;
					roster.School.City = string.Empty;
					roster.School.Street = string.Empty;
					roster.School.Country = string.Empty;
					roster.School.Photo = string.Empty;
				}
				else
				{
					roster.School.Province = vCard.GetAddress(AddressLocation.WORK).Region;
					roster.School.City = vCard.GetAddress(AddressLocation.WORK).Locality;
					roster.School.Street = vCard.GetAddress(AddressLocation.WORK).Street;
					roster.School.Country = vCard.GetAddress(AddressLocation.WORK).Country;
					roster.School.Photo = vCard.GetAddress(AddressLocation.WORK).PostalCode;
				}
				roster.School.Url = vCard.Url;
				roster.School.MapCoord = ((vCard.GetTelephoneNumber(TelephoneType.VOICE, TelephoneLocation.WORK) == null) ? string.Empty : vCard.GetTelephoneNumber(TelephoneType.VOICE, TelephoneLocation.WORK).Number);
				roster.AvatatUrl = ((vCard.Photo == null) ? string.Empty : ((Node)vCard.Photo.FirstChild).Value);
				if ((null != _GetRosterInformationCallBack))
				{
					_GetRosterInformationCallBack(this, new XMPPmethodsRosterInformationCallBackArgs
					{
						Result = true, 
						ErrorString = string.Empty, 
						ResultData = roster
					});
				}
			}
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Room presences carry a MucUser element and are handled by OnPresence through the presence
	/// grabber, so they are skipped here.
	/// </summary>
	private void xmppCon_OnPresence(object sender, Presence pres)
	{
		try
		{
			if ((pres.MucUser != null))
			{
				return;
			}
			// Every other presence, including plain status updates, replaces _applyJid.
			_applyJid = pres.From;
			if ((pres.Type == PresenceType.subscribe))
			{
				// With approval off, the request is accepted here. Otherwise the listener gets a
				// Roster application and answers it through ReplyApplication.
				if (!_isNeedApply)
				{
					_xmppCon.PresenceManager.ApproveSubscriptionRequest(_applyJid);
					return;
				}
				GetRosterSubscribe();
			}
			else if ((pres.Type == PresenceType.subscribed && subToSelfList.Contains(pres.To.Bare)))
			{
				subToSelfList.Remove(pres.To.Bare);
			}
			else if ((pres.Type == PresenceType.unsubscribed))
			{
				// The contact refused or withdrew, so the roster item is removed. The resulting
				// remove push then goes through xmppCon_OnRosterItem.
				_xmppCon.RosterManager.RemoveRosterItem(pres.From);
			}
			else
			{
				// Presences from this account's other resources are ignored.
				if (pres.From.Bare.Equals(_xmppCon.MyJID.Bare))
				{
					return;
				}
				RosterUser roster = new RosterUser
				{
					LoginFrom = pres.From.Resource
				};
				// The full jid is stored so later chats, typing notices and whiteboard messages go
				// to the resource last seen. A sender missing from RosterDic makes the indexer
				// throw, and the catch logs it with no callback.
				RosterDic[pres.From.Bare].Jid = pres.From;
				if ((pres.Type == PresenceType.unavailable))
				{
					roster.UserType = UserStatusType.Offline;
					RosterDic[pres.From.Bare].TextBase64 = ((int)UserStatusType.Offline).ToString();
				}
				else
				{
					// For example, available with no show becomes Online ("1" if Online is 1 in
					// UserStatusType); show=away becomes Away. The same value is written to the
					// stored item's TextBase64 for EqualsUserStatus.
					if (((pres.Type == PresenceType.available && pres.Show == ShowType.NONE)))
					{
						roster.UserType = UserStatusType.Online;
						RosterDic[pres.From.Bare].TextBase64 = ((int)UserStatusType.Online).ToString();
					}
					else
					{
						switch (pres.Show)
						{
							case ShowType.away:
								roster.UserType = UserStatusType.Away;
								RosterDic[pres.From.Bare].TextBase64 = ((int)UserStatusType.Away).ToString();
								break;
							case ShowType.xa:
								roster.UserType = UserStatusType.XA;
								RosterDic[pres.From.Bare].TextBase64 = ((int)UserStatusType.XA).ToString();
								break;
							case ShowType.chat:
								roster.UserType = UserStatusType.Chat;
								RosterDic[pres.From.Bare].TextBase64 = ((int)UserStatusType.Chat).ToString();
								break;
							case ShowType.dnd:
								roster.UserType = UserStatusType.DND;
								RosterDic[pres.From.Bare].TextBase64 = ((int)UserStatusType.DND).ToString();
								break;
						}
					}
				}
				roster.UserName = pres.From.Bare;
				roster.NickName = RosterDic[pres.From.Bare].Name;
				List<RosterUser> temp = new List<RosterUser>
				{
					roster
				};
				if ((null != _OneRosterChangeCallBack))
				{
					_OneRosterChangeCallBack(this, new XMPPmethodsRostersCallBackArgs
					{
						Result = true, 
						ErrorString = string.Empty, 
						ResultData = temp
					});
				}
			}
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Sends an in-band registration for a new account on the connected server. The nickname and
	/// group are kept so OnAccountResult can add the new account to the roster. Each call replaces
	/// _RegisterCallBack.
	/// </summary>
	public void RegisterUser(string UserName, string NickName, string Password, string GroupName, XMPPmethodsCallBack registerCallback)
	{
		try
		{
			_RegisterCallBack = registerCallback;
			Jid requestJid = new Jid(UserName);
			RegisterIq regIq = new RegisterIq
			{
				Type = IqType.set
			};
			if (!tempNameList.Contains(UserName))
			{
				tempNameList.Add(UserName);
			}
			if (!tempNickNameDic.ContainsKey(UserName))
			{
				tempNickNameDic.Add(UserName, NickName);
			}
			if (!tempGroupNameDic.ContainsKey(UserName))
			{
				tempGroupNameDic.Add(UserName, GroupName);
			}
			regIq.Query.Username = requestJid.User;
			regIq.Query.Password = Password;
			_xmppCon.IqGrabber.SendIq(regIq, new IqCB(OnAccountResult));
		}
		catch (Exception exc)
		{
			if ((null != _ErrorCallBack))
			{
				_ErrorCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = exc.Message
				});
			}
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// A Conflict error, meaning the account already exists, is treated like success, so an
	/// existing account is still added to the roster. Each pending name is added, and the register
	/// callback fires once per name, so one reply can complete several earlier RegisterUser calls.
	/// </summary>
	private void OnAccountResult(object sender, IQ iq, object data)
	{
		if ((null != iq.Error && iq.Error.Code != ErrorCode.Conflict))
		{
			if ((null != _ErrorCallBack))
			{
				_ErrorCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = (iq.Error.Code).ToString()
				});
			}
		}
		else
		{
			foreach (string s in tempNameList)
			{
				AddRoster(s, tempNickNameDic[s], tempGroupNameDic[s]);
				if ((null != _RegisterCallBack))
				{
					_RegisterCallBack(this, new XMPPmethodsCallBackArgs
					{
						Result = true, 
						ErrorString = string.Empty
					});
				}
			}
			// tempNickNameDic is kept, because xmppCon_OnRosterItem still needs the nickname when
			// the pending roster push arrives.
			tempNameList.Clear();
			tempGroupNameDic.Clear();
		}
	}

	/// <summary>
	/// Adds the roster item with its name and optional group first, then sends the subscription
	/// request. The server's pending push, and later its "to" push, come back through
	/// xmppCon_OnRosterItem.
	/// </summary>
	public void AddRoster(string username, string nickname, string groupname)
	{
		try
		{
			Jid jid = new Jid(username);
			if (!subToSelfList.Contains(username))
			{
				subToSelfList.Add(username);
			}
			if (!tempNickNameDic.ContainsKey(username))
			{
				tempNickNameDic.Add(username, nickname);
			}
			if (string.IsNullOrEmpty(groupname))
			{
				_xmppCon.RosterManager.AddRosterItem(jid, nickname);
			}
			else
			{
				_xmppCon.RosterManager.AddRosterItem(jid, nickname, groupname);
			}
			_xmppCon.PresenceManager.Subscribe(jid);
		}
		catch (Exception exc)
		{
			if ((null != _ErrorCallBack))
			{
				_ErrorCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = exc.Message
				});
			}
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// username must be the bare-jid key used in RosterDic. Unknown names return silently. The
	/// update sends the stored jid and name with the given group.
	/// </summary>
	public void AddRosterToGroup(string username, string groupname)
	{
		try
		{
			if (!RosterDic.ContainsKey(username))
			{
				return;
			}
			_xmppCon.RosterManager.UpdateRosterItem(RosterDic[username].Jid, RosterDic[username].Name, groupname);
		}
		catch (Exception exc)
		{
			if ((null != _ErrorCallBack))
			{
				_ErrorCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = exc.Message
				});
			}
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// The same key rule applies. The stored name is not changed here; the server's roster push
	/// reports the change.
	/// </summary>
	public void UpdateRosterName(string username, string newName)
	{
		try
		{
			if (!RosterDic.ContainsKey(username))
			{
				return;
			}
			_xmppCon.RosterManager.UpdateRosterItem(RosterDic[username].Jid, newName);
		}
		catch (Exception exc)
		{
			if ((null != _ErrorCallBack))
			{
				_ErrorCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = exc.Message
				});
			}
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// The group is removed from the local copy first, then an update is sent with the stored jid
	/// and name.
	/// </summary>
	public void RemoveRosterFromGroup(string username, string groupname)
	{
		try
		{
			if (!RosterDic.ContainsKey(username))
			{
				return;
			}
			RosterDic[username].RemoveGroup(groupname);
			_xmppCon.RosterManager.UpdateRosterItem(RosterDic[username].Jid, RosterDic[username].Name);
		}
		catch (Exception exc)
		{
			if ((null != _ErrorCallBack))
			{
				_ErrorCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = exc.Message
				});
			}
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Unsubscribes, removes the item and reports success at once, without waiting for the server.
	/// The callback argument is stored only when the user exists, so for an unknown user the
	/// previously stored callback, if any, receives the failure.
	/// </summary>
	public void DelRoster(string username, XMPPmethodsCallBack callback)
	{
		try
		{
			if (RosterDic.ContainsKey(username))
			{
				_DelRosterCallBack = callback;
				_xmppCon.PresenceManager.Unsubscribe(RosterDic[username].Jid);
				_xmppCon.RosterManager.RemoveRosterItem(RosterDic[username].Jid);
				if ((null != _DelRosterCallBack))
				{
					_DelRosterCallBack(this, new XMPPmethodsCallBackArgs
					{
						Result = true, 
						ErrorString = string.Empty
					});
				}
			}
			else if ((null != _DelRosterCallBack))
			{
				_DelRosterCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = "Roster is not exist."
				});
			}
		}
		catch (Exception exc)
		{
			if ((null != _ErrorCallBack))
			{
				_ErrorCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = exc.Message
				});
			}
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Sends a composing chat state to the stored full jid, or to the given string if the contact
	/// is unknown. The peer's xmppCon_OnMessage turns it into a true _TypingCallBack.
	/// </summary>
	public void TypingMessage(string username)
	{
		try
		{
			Jid jid = new Jid(username);
			Message mesTyping = new Message
			{
				Type = MessageType.chat, 
				To = (RosterDic.ContainsKey(username) ? RosterDic[username].Jid : jid), 
				Chatstate = Chatstate.composing
			};
			_xmppCon.Send(mesTyping);
		}
		catch (Exception exc)
		{
			if ((null != _ErrorCallBack))
			{
				_ErrorCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = exc.Message
				});
			}
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// The paused state makes the peer raise _TypingCallBack with false.
	/// </summary>
	public void UnTypingMessage(string username)
	{
		try
		{
			Jid jid = new Jid(username);
			Message mesTyping = new Message
			{
				Type = MessageType.chat, 
				To = (RosterDic.ContainsKey(username) ? RosterDic[username].Jid : jid), 
				Chatstate = Chatstate.paused
			};
			_xmppCon.Send(mesTyping);
		}
		catch (Exception exc)
		{
			if ((null != _ErrorCallBack))
			{
				_ErrorCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = exc.Message
				});
			}
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Plain chat goes to the stored full jid when known. Other strings are parsed as a jid as
	/// given.
	/// </summary>
	public void SendMessage(string username, string msgStr)
	{
		try
		{
			Jid jid = new Jid(username);
			Message mes = new Message
			{
				Type = MessageType.chat, 
				To = (RosterDic.ContainsKey(username) ? RosterDic[username].Jid : jid), 
				Body = msgStr
			};
			_xmppCon.Send(mes);
		}
		catch (Exception exc)
		{
			if ((null != _ErrorCallBack))
			{
				_ErrorCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = exc.Message
				});
			}
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Dispatches incoming messages. A message of type none whose first child is a room user
	/// element is a room invitation. Chat messages are checked in order: composing, any other chat
	/// state, the whiteboard marker, then plain text. So a chat message that carries a chat state
	/// is treated only as a typing notice, even if it has a body.
	/// </summary>
	private void xmppCon_OnMessage(object obj, Message msg)
	{
		try
		{
			if (((msg.Type == MessageType.none) && msg.FirstChild is User))
			{
				// The inviter's bare jid must be in RosterDic, or the lookup throws and the catch
				// logs it with no callback. RoomTitle is the room jid's local part.
				User user = msg.FirstChild as User;
				if ((null != _ApplicationReceiveCallBack))
				{
					_ApplicationReceiveCallBack(this, new XMPPmethodsApplicationsCallBackArgs
					{
						Result = true, 
						ErrorString = string.Empty, 
						ResultData = new ApplicationObj
						{
							Deal = false, 
							FromUserNickName = RosterDic[user.Invite.From.Bare].Name, 
							FromJidName = user.Invite.From.Bare, 
							Type = ApplicationType.Conference, 
							RoomTitle = msg.From.User, 
							RoomJidName = msg.From.Bare, 
							Reason = user.Invite.Reason
						}
					});
				}
			}
			else if (msg.Type == MessageType.chat)
			{
				if (msg.Error == null)
				{
					if (msg.Chatstate == Chatstate.composing)
					{
						if ((null != _TypingCallBack))
						{
							_TypingCallBack(this, new XMPPmethodsCallBackArgs
							{
								Result = true, 
								ErrorString = string.Empty
							});
						}
					}
					else if ((msg.Chatstate != Chatstate.composing && msg.Chatstate != Chatstate.None))
					{
						if ((null != _TypingCallBack))
						{
							_TypingCallBack(this, new XMPPmethodsCallBackArgs
							{
								Result = false, 
								ErrorString = string.Empty
							});
						}
					}
					else if (((msg.TextBase64 != string.Empty) && (msg.Body == "@whiteBoard")))
					{
						// A Close while not sharing is ignored, and so is anything from a contact
						// stored as offline. Senders missing from the roster are never counted as
						// offline, so their messages pass.
						if ((((msg.TextBase64 == "Close") && (_wbUser.Type != WhiteBoardUser.ProgressType.Sharing)) || EqualsUserStatus(msg.From.Bare, UserStatusType.Offline)))
						{
							return;
						}
						_applyJid = msg.From;
						ApplicationObj appObj = new ApplicationObj
						{
							FromUserNickName = _applyJid.User, 
							FromJidName = _applyJid.Bare, 
							Type = ApplicationType.ElectronicWhiteboard
						};
						// Cannot means the peer is busy in another session, so the local state is
						// reset.
						if ((msg.TextBase64 == "Cannot"))
						{
							_wbUser.Masters.Clear();
							_wbUser.Participants.Clear();
							_wbUser.Type = WhiteBoardUser.ProgressType.None;
							appObj.Deal = true;
							appObj.Reply = WhiteboardType.Cannot;
						}
						else if (msg.TextBase64 == "Dismiss")
						{
							_wbUser.Masters.Clear();
							_wbUser.Participants.Clear();
							_wbUser.Type = WhiteBoardUser.ProgressType.None;
							appObj.Deal = true;
							appObj.Reply = WhiteboardType.Dismiss;
							if ((null != _UpdateWhiteBoardUsersCallBack))
							{
								_UpdateWhiteBoardUsersCallBack(this, new XMPPmethodsRostersCallBackArgs
								{
									Result = true, 
									ErrorString = string.Empty, 
									ResultData = new List<RosterUser>()
								});
							}
						}
						else if (((msg.TextBase64 == "AskFor" || msg.TextBase64 == "Invite") && _wbUser.Type == WhiteBoardUser.ProgressType.Sharing))
						{
							if ((!_wbUser.Masters.ContainsKey(_jid.Bare) || (msg.TextBase64 == "Invite")))
							{
								SendWhiteBoardMsg(_applyJid.Bare, "Cannot");
								return;
							}
							appObj.Deal = false;
							appObj.WhiteBoardID = msg.Id;
							appObj.Reply = WhiteboardType.None;
						}
						else if (((msg.TextBase64 == "AskFor" || msg.TextBase64 == "Invite") && _wbUser.Type != WhiteBoardUser.ProgressType.Sharing))
						{
							if ((!_wbUser.Masters.ContainsKey(_applyJid.Bare)))
							{
								_wbUser.Masters.Add(_applyJid.Bare, _applyJid);
							}
							_wbUser.Type = WhiteBoardUser.ProgressType.Asking;
							appObj.Deal = false;
							appObj.WhiteBoardID = msg.Id;
							appObj.Reply = WhiteboardType.None;
						}
						else if ((msg.TextBase64 == "Accept" && (_wbUser.Type == WhiteBoardUser.ProgressType.Asking || _wbUser.Type == WhiteBoardUser.ProgressType.Sharing)))
						{
							appObj.Deal = true;
							appObj.Reply = WhiteboardType.Accept;
							if ((!_wbUser.Participants.ContainsKey(_applyJid.Bare)))
							{
								_wbUser.Participants.Add(_applyJid.Bare, _applyJid);
							}
							if ((null != _ReSendAllStrokeToAllUsers))
							{
								_ReSendAllStrokeToAllUsers(this, new XMPPmethodsCallBackArgs
								{
									Result = true, 
									ErrorString = string.Empty
								});
							}
							if ((_wbUser.Type == WhiteBoardUser.ProgressType.Sharing))
							{
								UpdateWhiteBoardUserlist();
								UpdateWhiteBoardLocalUsers();
								return;
							}
							_wbUser.Type = WhiteBoardUser.ProgressType.Sharing;
						}
						else if ((msg.TextBase64 == "Refuse" && _wbUser.Type == WhiteBoardUser.ProgressType.Asking))
						{
							_wbUser.Masters.Clear();
							_wbUser.Participants.Clear();
							_wbUser.Type = WhiteBoardUser.ProgressType.None;
							appObj.Deal = true;
							appObj.Reply = WhiteboardType.Refuse;
						}
						else
						{
							// A Close ends the whole session when only one participant is left, or
							// when it comes from a master while several remain.
							if ((msg.TextBase64 == "Close" && (_wbUser.Participants.Count == 1 || (_wbUser.Participants.Count > 1 && _wbUser.Masters.ContainsKey(_applyJid.Bare)))))
							{
								_wbUser.Masters.Clear();
								_wbUser.Participants.Clear();
								_wbUser.Type = WhiteBoardUser.ProgressType.None;
								appObj.Deal = true;
								appObj.Reply = WhiteboardType.Close;
								if ((null != _UpdateWhiteBoardUsersCallBack))
								{
									_UpdateWhiteBoardUsersCallBack(this, new XMPPmethodsRostersCallBackArgs
									{
										Result = true, 
										ErrorString = string.Empty, 
										ResultData = new List<RosterUser>()
									});
								}
								return;
							}
							// A Close from a non-master among several participants removes only
							// that participant, then rebroadcasts and refreshes the list.
							if ((msg.TextBase64 == "Close" && (_wbUser.Participants.Count > 1 && !_wbUser.Masters.ContainsKey(_applyJid.Bare))))
							{
								if ((_wbUser.Participants.Any((KeyValuePair<string, Jid> kvp) => kvp.Key == _applyJid.Bare)))
								{
									_wbUser.Participants.Remove(_applyJid.Bare);
								}
								UpdateWhiteBoardUserlist();
								UpdateWhiteBoardLocalUsers();
								return;
							}
							// The master's list replaces local membership. For example,
							// "@users:a@s;b@s;c@s" is split at ':' to give "a@s;b@s;c@s", so a@s
							// becomes the master and b@s and c@s become participants.
							if (((msg.TextBase64.IndexOf("@users:", StringComparison.Ordinal) == 0) && (_wbUser.Type == WhiteBoardUser.ProgressType.Sharing)))
							{
								_wbUser.Masters.Clear();
								_wbUser.Participants.Clear();
								string[] infos = msg.TextBase64.Split(':')[1].Split(';');
								Jid j = new Jid(infos[0]);
								_wbUser.Masters.Add(j.Bare, j);
								for (int i = 1; (i < infos.Length); i++)
								{
									Jid jid = new Jid(infos[i]);
									_wbUser.Participants.Add(jid.Bare, jid);
								}
								UpdateWhiteBoardLocalUsers();
								return;
							}
							// Draw permission: Result is true only for the exact text RIGHT_TRUE;
							// any other RIGHT_ text revokes it.
							if ((msg.TextBase64.IndexOf("RIGHT_", StringComparison.Ordinal) == 0))
							{
								if ((null != _WhiteBoardRightCallBack))
								{
									_WhiteBoardRightCallBack(this, new XMPPmethodsCallBackArgs
									{
										Result = (msg.TextBase64 == "RIGHT_TRUE"), 
										ErrorString = string.Empty
									});
								}
								return;
							}
							// Any remaining text is stroke data, passed through unchanged as
							// WhiteBoardMsg.
							appObj.Deal = true;
							appObj.Reply = WhiteboardType.Draw;
							appObj.WhiteBoardMsg = msg.TextBase64;
						}
						if ((null != _WhiteBoardAskCallBack))
						{
							_WhiteBoardAskCallBack(this, new XMPPmethodsApplicationsCallBackArgs
							{
								Result = true, 
								ErrorString = string.Empty, 
								ResultData = appObj
							});
						}
						// After an Accept that made this client's session active with itself as
						// the first master, the local user list is refreshed.
						if (msg.TextBase64 == "Accept" && _wbUser.Type == WhiteBoardUser.ProgressType.Sharing && _wbUser.Masters.FirstOrDefault().Value.Bare == _jid.Bare)
						{
							UpdateWhiteBoardLocalUsers();
						}
					}
					else
					{
						// Plain chat with no listener is dropped. The nickname comes from the
						// roster, or else from the sender's local part.
						if ((null == _MessageReceiveCallBack))
						{
							return;
						}
						XMPPmethodsStringCallBackArgs received = new XMPPmethodsStringCallBackArgs
						{
							Result = true, 
							ErrorString = string.Empty, 
							FromNick = (RosterDic.ContainsKey(msg.From.Bare) ? RosterDic[msg.From.Bare].Name : msg.From.User), 
							FromUserName = msg.From.Bare, 
							ReturnString = msg.Body
						};
						// A delay stamp marks a message stored while offline and gives its
						// original send time.
						if ((msg.XDelay != null))
						{
							received.ReturnTime = msg.XDelay.Stamp;
						}
						_MessageReceiveCallBack(this, received);
					}
				}
				else if ((null != _MessageReceiveCallBack))
				{
					_MessageReceiveCallBack(this, new XMPPmethodsStringCallBackArgs
					{
						Result = false, 
						ErrorString = (msg.Error.Code).ToString(), 
						FromNick = (RosterDic.ContainsKey(msg.From.Bare) ? RosterDic[msg.From.Bare].Name : msg.From.User), 
						FromUserName = msg.From.Bare, 
						ReturnString = string.Empty
					});
				}
			}
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Turns the subscription request from _applyJid into a Roster application for the listener.
	/// </summary>
	private void GetRosterSubscribe()
	{
		if ((null != _ApplicationReceiveCallBack))
		{
			_ApplicationReceiveCallBack(this, new XMPPmethodsApplicationsCallBackArgs
			{
				Result = true, 
				ErrorString = string.Empty, 
				ResultData = new ApplicationObj
				{
					Deal = false, 
					FromUserNickName = _applyJid.User, 
					FromJidName = _applyJid.Bare, 
					Type = ApplicationType.Roster, 
					Reply = WhiteboardType.None
				}
			});
		}
	}

	/// <summary>
	/// Deal true accepts the application and false refuses it. The Roster branches act on
	/// _applyJid, not on obj.FromJidName, so a roster reply must come before another presence
	/// replaces it. For files, obj.FilePath is the save directory.
	/// </summary>
	public void ReplyApplication(ApplicationObj obj)
	{
		try
		{
			if (obj.Deal)
			{
				if (obj.Type == ApplicationType.Roster)
				{
					_xmppCon.RosterManager.AddRosterItem(_applyJid, _applyJid.User);
					_xmppCon.PresenceManager.ApproveSubscriptionRequest(_applyJid);
				}
				else if (obj.Type == ApplicationType.ElectronicWhiteboard)
				{
					ApproveAskForWhiteBoard(obj.FromJidName);
				}
				else if (obj.Type == ApplicationType.FileTransfer)
				{
					ApproveAskForFiles(obj.FilePath);
				}
				else if (obj.Type == ApplicationType.Conference)
				{
					ApproveAskForConference(obj.RoomJidName);
				}
			}
			else if (obj.Type == ApplicationType.Roster)
			{
				_xmppCon.PresenceManager.RefuseSubscriptionRequest(_applyJid);
				_xmppCon.RosterManager.RemoveRosterItem(_applyJid);
			}
			else if (obj.Type == ApplicationType.ElectronicWhiteboard)
			{
				RefuseAskForWhiteBoard(obj.FromJidName);
			}
			else if (obj.Type == ApplicationType.FileTransfer)
			{
				RefuseAskForFiles();
			}
			else if (obj.Type == ApplicationType.Conference)
			{
				RefuseAskForConference(obj.RoomJidName, obj.FromJidName);
			}
		}
		catch (Exception exc)
		{
			if ((null != _ErrorCallBack))
			{
				_ErrorCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = exc.Message
				});
			}
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Broadcasts to every master and participant except this client. A jid present in both lists
	/// receives the message twice.
	/// </summary>
	public void SendWhiteBoardMsg(string base64)
	{
		try
		{
			foreach (KeyValuePair<string, Jid> kvp in _wbUser.Masters.Where((KeyValuePair<string, Jid> kvp) => kvp.Key != _jid.Bare))
			{
				SendWhiteBoardMsg(kvp.Key, base64);
			}
			foreach (KeyValuePair<string, Jid> kvp in _wbUser.Participants.Where((KeyValuePair<string, Jid> kvp) => kvp.Key != _jid.Bare))
			{
				SendWhiteBoardMsg(kvp.Key, base64);
			}
		}
		catch (Exception exc)
		{
			if ((null != _ErrorCallBack))
			{
				_ErrorCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = exc.Message
				});
			}
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Sends one protocol message. Exceptions are only logged, so a broadcast continues to the
	/// remaining users.
	/// </summary>
	private void SendWhiteBoardMsg(string username, string base64)
	{
		try
		{
			Jid jid = new Jid(username);
			Message mes = new Message
			{
				Type = MessageType.chat, 
				To = (RosterDic.ContainsKey(username) ? RosterDic[username].Jid : jid), 
				Body = "@whiteBoard", 
				TextBase64 = base64
			};
			_xmppCon.Send(mes);
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// This overload adds the message id, which the receiver passes on as WhiteBoardID.
	/// </summary>
	private void SendWhiteBoardMsg(string username, string base64, string id)
	{
		try
		{
			Jid jid = new Jid(username);
			Message mes = new Message
			{
				Type = MessageType.chat, 
				To = (RosterDic.ContainsKey(username) ? RosterDic[username].Jid : jid), 
				Body = "@whiteBoard", 
				TextBase64 = base64, 
				Id = id
			};
			_xmppCon.Send(mes);
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// This client becomes the master of its own request. The state becomes Asking, unless a
	/// session is already running.
	/// </summary>
	public void AskApplyForWhiteBoard(string username, string id)
	{
		try
		{
			SendWhiteBoardMsg(username, "AskFor", id);
			if ((!_wbUser.Masters.ContainsKey(_jid.Bare)))
			{
				_wbUser.Masters.Add(_jid.Bare, _jid);
			}
			if ((_wbUser.Type != WhiteBoardUser.ProgressType.Sharing))
			{
				_wbUser.Type = WhiteBoardUser.ProgressType.Asking;
			}
		}
		catch (Exception exc)
		{
			if ((null != _ErrorCallBack))
			{
				_ErrorCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = exc.Message
				});
			}
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Same as asking, but with the word Invite. A recipient that is already sharing answers
	/// Cannot.
	/// </summary>
	private void InviteUsersInMyWhiteBoard(string username, string id)
	{
		try
		{
			SendWhiteBoardMsg(username, "Invite", id);
			if ((!_wbUser.Masters.ContainsKey(_jid.Bare)))
			{
				_wbUser.Masters.Add(_jid.Bare, _jid);
			}
			if ((_wbUser.Type != WhiteBoardUser.ProgressType.Sharing))
			{
				_wbUser.Type = WhiteBoardUser.ProgressType.Asking;
			}
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Sends Accept. When no session is running yet, this client starts sharing and adds itself as
	/// a participant. Type is set to Sharing before the loop, so RefuseAskForWhiteBoard inside the
	/// loop does not remove entries from Masters while they are being enumerated.
	/// </summary>
	private void ApproveAskForWhiteBoard(string username)
	{
		try
		{
			SendWhiteBoardMsg(username, "Accept");
			if ((_wbUser.Type != WhiteBoardUser.ProgressType.Sharing))
			{
				_wbUser.Type = WhiteBoardUser.ProgressType.Sharing;
				_wbUser.Participants.Add(_jid.Bare, _jid);
				foreach (KeyValuePair<string, Jid> kvp in _wbUser.Masters.Where((KeyValuePair<string, Jid> kvp) => kvp.Key != username))
				{
					RefuseAskForWhiteBoard(kvp.Key);
				}
				if ((null != _WhiteBoardAskCallBack))
				{
					_WhiteBoardAskCallBack(this, new XMPPmethodsApplicationsCallBackArgs
					{
						Result = true, 
						ErrorString = string.Empty, 
						ResultData = new ApplicationObj
						{
							Deal = true, 
							FromUserNickName = _applyJid.User, 
							FromJidName = _applyJid.Bare, 
							Type = ApplicationType.ElectronicWhiteboard, 
							Reply = WhiteboardType.Accept
						}
					});
				}
			}
			else
			{
				// Already sharing, so _applyJid (the last whiteboard sender) joins as a
				// participant. Everyone gets the new list, and strokes are resent so the newcomer
				// sees the current drawing.
				_wbUser.Participants.Add(_applyJid.Bare, _applyJid);
				UpdateWhiteBoardUserlist();
				if ((null != _ReSendAllStrokeToAllUsers))
				{
					_ReSendAllStrokeToAllUsers(this, new XMPPmethodsCallBackArgs
					{
						Result = true, 
						ErrorString = string.Empty
					});
				}
			}
			UpdateWhiteBoardLocalUsers();
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Outside a session, the refused master is forgotten, and the state falls back to None once no
	/// masters remain.
	/// </summary>
	private void RefuseAskForWhiteBoard(string username)
	{
		try
		{
			SendWhiteBoardMsg(username, "Refuse");
			if ((_wbUser.Type != WhiteBoardUser.ProgressType.Sharing))
			{
				if (_wbUser.Masters.ContainsKey(username))
				{
					_wbUser.Masters.Remove(username);
				}
				if (_wbUser.Masters.Count == 0)
				{
					_wbUser.Type = WhiteBoardUser.ProgressType.None;
				}
			}
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Does nothing unless sharing. A participant tells only the first master; a master tells every
	/// participant. Local state is then cleared. When isClose is true, no local list event is
	/// raised.
	/// </summary>
	public void CloseWhiteBoardSharing(bool isClose)
	{
		try
		{
			if ((_wbUser.Type != WhiteBoardUser.ProgressType.Sharing))
			{
				return;
			}
			if ((!_wbUser.Masters.ContainsKey(_jid.Bare)))
			{
				SendWhiteBoardMsg(_wbUser.Masters.FirstOrDefault().Value.Bare, "Close");
			}
			else
			{
				foreach (KeyValuePair<string, Jid> kvp in _wbUser.Participants)
				{
					SendWhiteBoardMsg(kvp.Key, "Close");
				}
			}
			_wbUser.Masters.Clear();
			_wbUser.Participants.Clear();
			_wbUser.Type = WhiteBoardUser.ProgressType.None;
			if ((!isClose))
			{
				UpdateWhiteBoardLocalUsers();
			}
		}
		catch (Exception exc)
		{
			if ((null != _ErrorCallBack))
			{
				_ErrorCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = exc.Message
				});
			}
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// The loop breaks right after Remove, because continuing to enumerate a dictionary after
	/// changing it would throw.
	/// </summary>
	public void EndSomeoneWhiteBoardSharing(string username)
	{
		try
		{
			SendWhiteBoardMsg(username, "Dismiss");
			foreach (KeyValuePair<string, Jid> kvp in _wbUser.Participants.Where((KeyValuePair<string, Jid> kvp) => kvp.Key == username))
			{
				_wbUser.Participants.Remove(kvp.Key);
				break;
			}
			UpdateWhiteBoardUserlist();
			UpdateWhiteBoardLocalUsers();
		}
		catch (Exception exc)
		{
			if ((null != _ErrorCallBack))
			{
				_ErrorCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = exc.Message
				});
			}
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	private void UpdateWhiteBoardUserlist()
	{
		try
		{
			string m = "@users:" + _wbUser.Masters.FirstOrDefault().Value.Bare + ";";
			m = _wbUser.Participants.Aggregate(m, (string current, KeyValuePair<string, Jid> kvp) => current + kvp.Key + ";");
			foreach (KeyValuePair<string, Jid> kvp in _wbUser.Participants)
			{
				SendWhiteBoardMsg(kvp.Key, m.TrimEnd(';'));
			}
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Masters come first, then participants. Names come from the roster when known, or else from
	/// the jid's local part.
	/// </summary>
	private void UpdateWhiteBoardLocalUsers()
	{
		try
		{
			List<RosterUser> users = new List<RosterUser>();
			foreach (KeyValuePair<string, Jid> kvp in _wbUser.Masters)
			{
				string n = RosterDic.ContainsKey(kvp.Key) ? RosterDic[kvp.Key].Name : kvp.Value.User;
				users.Add(new RosterUser
				{
					NickName = n, 
					UserName = kvp.Value.Bare
				});
			}
			foreach (KeyValuePair<string, Jid> kvp in _wbUser.Participants)
			{
				string n = RosterDic.ContainsKey(kvp.Key) ? RosterDic[kvp.Key].Name : kvp.Value.User;
				users.Add(new RosterUser
				{
					NickName = n, 
					UserName = kvp.Value.Bare
				});
			}
			if ((null != _UpdateWhiteBoardUsersCallBack))
			{
				_UpdateWhiteBoardUsersCallBack(this, new XMPPmethodsRostersCallBackArgs
				{
					Result = true, 
					ErrorString = string.Empty, 
					ResultData = users
				});
			}
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Only participants are returned, named by their jid local parts, without roster names.
	/// </summary>
	public List<RosterUser> GetWhiteBoardParticipants()
	{
		List<RosterUser> users = new List<RosterUser>();
		try
		{
			users.AddRange(_wbUser.Participants.Select((KeyValuePair<string, Jid> kvp) => new RosterUser
			{
				NickName = kvp.Value.User, 
				UserName = kvp.Value.Bare
			}));
		}
		catch (Exception exc)
		{
			if ((null != _ErrorCallBack))
			{
				_ErrorCallBack(this, new XMPPmethodsCallBackArgs
				{
					Result = false, 
					ErrorString = exc.Message
				});
			}
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
		return users;
	}

	/// <summary>
	/// Contacts stored as offline are skipped. Users missing from the roster are not marked
	/// offline, so they are still invited.
	/// </summary>
	public void AskOtherUsersApplyForWhiteBoard(List<RosterUser> list, string id)
	{
		foreach (RosterUser ru in list.Where((RosterUser item) => !EqualsUserStatus(item.UserName, UserStatusType.Offline)))
		{
			InviteUsersInMyWhiteBoard(ru.UserName, id);
		}
	}

	public void SetUsersWhiteBoardDrawRight(bool setop, List<RosterUser> list)
	{
		foreach (RosterUser ru in list)
		{
			SendWhiteBoardMsg(ru.UserName, setop ? "RIGHT_TRUE" : "RIGHT_FALSE");
		}
	}

	/// <summary>
	/// Parses the integer string stored in TextBase64. A name missing from the roster, or text that
	/// does not parse, gives false.
	/// </summary>
	public bool EqualsUserStatus(string username, UserStatusType type)
	{
		bool isEqual = false;
		try
		{
			if ((RosterDic.ContainsKey(username) && Convert.ToInt32(RosterDic[username].TextBase64) == (int)type))
			{
				isEqual = true;
			}
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
		return isEqual;
	}

	/// <summary>
	/// Runs on a background thread. toName must be a RosterDic key, and its stored full jid
	/// receives the offer. The offer names the file and size and proposes only the bytestreams
	/// stream method under a fresh session id. Any failure ends this offer with a false progress
	/// callback. The reply continues in SiIqResult.
	/// </summary>
	public void SendFile(string filepath, string toName)
	{
		try
		{
			Thread thread = new Thread(() =>
			{
			try
			{
				m_To = RosterDic[toName].Jid;
				SIIq siiq = new SIIq
				{
					To = m_To,
					Type = IqType.set
				};
				m_FileName = filepath;
				m_lFileLength = new FileInfo(m_FileName).Length;
				agsXMPP.protocol.extensions.filetransfer.File transferFile = new agsXMPP.protocol.extensions.filetransfer.File(Path.GetFileName(m_FileName), m_lFileLength)
				{
					Range = new agsXMPP.protocol.extensions.filetransfer.Range()
				};
				Data featureInfo = new Data
				{
					Type = XDataFormType.form
				};
				Field streamField = new Field(FieldType.List_Single)
				{
					Var = "stream-method"
				};
				streamField.AddOption().SetValue("http://jabber.org/protocol/bytestreams");
				featureInfo.AddField(streamField);
				FeatureNeg featureNeg = new FeatureNeg
				{
					Data = featureInfo
				};
				siiq.SI.File = transferFile;
				siiq.SI.FeatureNeg = featureNeg;
				siiq.SI.Profile = "http://jabber.org/protocol/si/profile/file-transfer";
				m_Sid = Guid.NewGuid().ToString();
				siiq.SI.Id = m_Sid;
				_xmppCon.IqGrabber.SendIq(siiq, new IqCB(SiIqResult), null);
			}
			catch (Exception exc)
			{
				// An unknown contact or a missing file ends the offer here, not the process.
				if ((null != _FileProgressCallBack))
				{
					_FileProgressCallBack(this, new XMPPmethodsProgressCallBackArgs
					{
						Result = false, 
						ErrorStr = exc.Message
					});
				}
				Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
			}
			})
			{
				IsBackground = true
			};
			thread.Start();
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// A result that selects bytestreams moves on to SendStreamHosts. A Forbidden error means the
	/// peer refused and becomes "Refuse". Other errors raise no callback.
	/// </summary>
	private void SiIqResult(object sender, IQ iq, object data)
	{
		try
		{
			switch (iq.Type)
			{
				case IqType.result:
					{
						SI si = iq.SelectSingleElement(typeof(SI)) as SI;
						if ((si != null))
						{
							FeatureNeg fn = si.FeatureNeg;
							if (SelectedByteStream(fn))
							{
								SendStreamHosts();
							}
						}
						break;
					}
				case IqType.error:
					{
						Error error = iq.Error;
						if ((error == null))
						{
							// An error reply without an error element: the stanza itself is logged.
							Logger.LogMessage(iq.ToString());
						}
						else
						{
							switch (error.Code)
							{
								case ErrorCode.Forbidden:
									if ((null != _FileProgressCallBack))
									{
										_FileProgressCallBack(this, new XMPPmethodsProgressCallBackArgs
										{
											Result = false, 
											ErrorStr = "Refuse"
										});
									}
									break;
							}
						}
						break;
					}
			}
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// True only when a stream-method field in the reply carries the bytestreams namespace as its
	/// value.
	/// </summary>
	private bool SelectedByteStream(FeatureNeg fn)
	{
		if ((null == fn))
		{
			return false;
		}
		Data featureData = fn.Data;
		return (featureData != null && featureData.GetFields().Where((Field field) => field != null && field.Var == "stream-method").Any((Field field) => field.GetValue() == "http://jabber.org/protocol/bytestreams"));
	}

	/// <summary>
	/// Offers the configured proxy on port 7777 as the only stream host. A local socket is also
	/// prepared with the session ids. The receiver's choice arrives in SendStreamHostsResult.
	/// </summary>
	private void SendStreamHosts()
	{
		try
		{
			ByteStreamIq bytestream = new ByteStreamIq
			{
				To = m_To,
				Type = IqType.set
			};
			bytestream.Query.Sid = m_Sid;
			string hostName = Dns.GetHostName();
			IPHostEntry localhost = Dns.Resolve(hostName);
			bytestream.Query.AddStreamHost(new Jid(PROXY), PROXY, 7777);
			_sendSocks5Socket = new JEP65Socket
			{
				Initiator = _xmppCon.MyJID,
				Target = m_To, 
				SID = m_Sid
			};
			_sendSocks5Socket.OnConnect += new ObjectHandler(_socket_OnConnect);
			_sendSocks5Socket.OnDisconnect += new ObjectHandler(_socket_OnDisconnect);
			_sendSocks5Socket.Listen(1000);
			_xmppCon.IqGrabber.SendIq(bytestream, new IqCB(SendStreamHostsResult), null);
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	private void _socket_OnDisconnect(object sender)
	{
	}

	private void _socket_OnConnect(object sender)
	{
	}

	/// <summary>
	/// The receiver names the host it connected to. If it names this client, data is sent at once.
	/// If it names the proxy, this side also connects to the proxy, with a 5 second timeout, and
	/// asks it to activate the stream. Any other host ends the exchange here.
	/// </summary>
	private void SendStreamHostsResult(object sender, IQ iq, object data)
	{
		try
		{
			if (iq.Type == IqType.result)
			{
				ByteStream bs = iq.Query as ByteStream;
				if (bs != null)
				{
					Jid streamHostJid = bs.StreamHostUsed.Jid;
					if ((null != streamHostJid) && streamHostJid.Equals(_xmppCon.MyJID, new FullJidComparer()))
					{
						SendFile(null);
					}
					if ((((null != streamHostJid) && streamHostJid.Equals(new Jid(PROXY), new FullJidComparer())) == false))
					{
						return;
					}
					_sendSocks5Socket = new JEP65Socket
					{
						Address = PROXY,
						Port = 7777, 
						Target = m_To, 
						Initiator = _xmppCon.MyJID, 
						SID = m_Sid, 
						ConnectTimeout = 5000L
					};
					_sendSocks5Socket.SyncConnect();
					if (_sendSocks5Socket.Connected)
						ActivateBytestream(new Jid(PROXY));
				}
			}
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Asks the proxy to join the two connections for m_Sid. Data can flow only after its result
	/// arrives, which starts SendFile.
	/// </summary>
	private void ActivateBytestream(Jid streamHost)
	{
		ByteStreamIq bytestream = new ByteStreamIq
		{
			To = streamHost,
			Type = IqType.set
		};
		bytestream.Query.Sid = m_Sid;
		bytestream.Query.Activate = new Activate(m_To);
		_xmppCon.IqGrabber.SendIq(bytestream, new IqCB(ActivateBytestreamResult), null);
	}

	private void ActivateBytestreamResult(object sender, IQ iq, object dat)
	{
		if ((iq.Type == IqType.result))
		{
			SendFile(null);
		}
	}

	/// <summary>
	/// Asynchronous send loop. The first call (ar null) opens the file and starts the clock. Each
	/// later call completes the previous send, reads up to 1024 bytes and starts the next send,
	/// with itself as the callback and the stream as its state. A read of 0 bytes means end of
	/// file, so the final progress is reported, the stream closes, the socket disconnects and the
	/// counter resets.
	/// </summary>
	private void SendFile(IAsyncResult ar)
	{
		FileStream fileStream = null;
		try
		{
			byte[] temp = new byte[1024];
			if ((null == ar))
			{
				m_startDateTime = DateTime.Now;
				fileStream = new FileStream(m_FileName, FileMode.Open);
			}
			else
			{
				if (_sendSocks5Socket.Socket.Connected)
					_sendSocks5Socket.Socket.EndSend(ar);
				fileStream = (ar.AsyncState as FileStream);
				// Seconds is the seconds part of the span (0 to 59), not TotalSeconds.
				if (((DateTime.Now - m_lastProgressUpdate).Seconds >= 1))
				{
					UpdateProgress();
				}
			}
			int iRead = fileStream.Read(temp, 0, 1024);
			// Bytes are counted when read, before their send completes.
			m_bytesTransmitted += iRead;
			if (iRead > 0)
			{
				_sendSocks5Socket.Socket.BeginSend(temp, 0, iRead, SocketFlags.None, new AsyncCallback(SendFile), fileStream);
				return;
			}
			UpdateProgress();
			fileStream.Close();
			fileStream.Dispose();
			if ((_sendSocks5Socket != null) && _sendSocks5Socket.Connected)
				_sendSocks5Socket.Disconnect();
			m_bytesTransmitted = 0;
		}
		catch (Exception exc)
		{
			(fileStream ?? ar?.AsyncState as FileStream)?.Close();
			// After any failure the counter is cleared, so a later transfer starts from zero.
			m_bytesTransmitted = 0;
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Accepts the stored offer only if its feature form has exactly one field whose options
	/// include bytestreams; otherwise it returns and sends no answer. ToDictionary throws on
	/// duplicate option values. The result reuses the offer's id, so the sender's IqGrabber routes
	/// it to SiIqResult. The sender's stream-host request then arrives through _xmppCon_OnIq.
	/// </summary>
	private void ApproveAskForFiles(string path)
	{
		saveAsPath = path;
		FeatureNeg fn = si.FeatureNeg;
		if ((null == fn))
		{
			return;
		}
		Data data = fn.Data;
		if ((null == data))
		{
			return;
		}
		Field[] fields = data.GetFields();
		if (fields.Length != 1)
			return;
		Dictionary<string, string> values = fields[0].GetOptions().Select((Option o) => o.GetValue()).ToDictionary((string val) => val);
		if (!values.ContainsKey("http://jabber.org/protocol/bytestreams"))
		{
			return;
		}
		SIIq resultiq = new SIIq
		{
			Id = siIq.Id,
			To = siIq.From,
			Type = IqType.result
		};
		resultiq.SI.Id = si.Id;
		resultiq.SI.FeatureNeg = new FeatureNeg();
		Data data2 = new Data
		{
			Type = XDataFormType.submit
		};
		Field field = new Field
		{
			Var = "stream-method"
		};
		field.AddValue("http://jabber.org/protocol/bytestreams");
		data2.AddField(field);
		resultiq.SI.FeatureNeg.Data = data2;
		_xmppCon.Send(resultiq);
	}

	/// <summary>
	/// The Forbidden error carries the offer's id, so the sender's SiIqResult reports it as
	/// "Refuse".
	/// </summary>
	private void RefuseAskForFiles()
	{
		IQ iq = new IQ
		{
			To = siIq.From,
			Id = siIq.Id,
			Type = IqType.error,
			Error = new Error(ErrorCondition.Forbidden)
			{
				Code = ErrorCode.Forbidden,
				Type = ErrorType.cancel
			}
		};
		_xmppCon.Send(iq);
	}

	/// <summary>
	/// An SI set is a new file offer. It replaces the stored one and reaches the listener as a
	/// FileTransfer application with a readable size.
	/// </summary>
	private void _xmppCon_OnIq(object sender, IQ iq)
	{
		try
		{
			if (iq.HasTag(typeof(SI)) && iq.Type == IqType.set)
			{
				siIq = iq;
				si = (iq.SelectSingleElement(typeof(SI)) as SI);
				if (si != null)
				{
					m_Sid = si.Id;
					m_From = iq.From;
					file = si.File;
				}
				if ((null != file))
				{
					m_lFileLength = file.Size;
					if ((null != _ApplicationReceiveCallBack))
					{
						ApplicationObj obj = new ApplicationObj
						{
							Deal = false, 
							FromUserNickName = (RosterDic.ContainsKey(m_From.Bare) ? RosterDic[m_From.Bare].Name : m_From.User), 
							FromJidName = m_From.Bare, 
							Type = ApplicationType.FileTransfer, 
							FileName = file.Name, 
							FileSize = HRSize(m_lFileLength)
						};
						_ApplicationReceiveCallBack(this, new XMPPmethodsApplicationsCallBackArgs
						{
							Result = true, 
							ErrorString = string.Empty, 
							ResultData = obj
						});
					}
				}
			}
			// A bytestream request for the current session id starts connecting on its own thread,
			// because each host attempt can block for up to 5 seconds.
			if ((null != iq.Query) && iq.Query.GetType() == typeof(ByteStream))
			{
				ByteStream bs = iq.Query as ByteStream;
				if ((null != bs) && bs.Sid == m_Sid)
				{
					Thread thread = new Thread(() => HandleStreamHost(bs, iq))
					{
						Name = "LoopStreamHosts"
					};
					thread.Start();
				}
			}
			// IndexOf(...) != 0 means the sender's server name does not start with "conference",
			// so room errors are kept out of _ErrorCallBack.
			if ((null != iq.Error && null != iq.From && iq.From.Server.IndexOf("conference", StringComparison.Ordinal) != 0))
			{
				if ((null != _ErrorCallBack))
				{
					_ErrorCallBack(this, new XMPPmethodsCallBackArgs
					{
						Result = false, 
						ErrorString = (iq.Error.Code).ToString()
					});
				}
			}
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Tries each offered host that has a host name, in order. The first one that connects is named
	/// back to the sender. If none connects, no reply is sent. Target is this client and the
	/// initiator is the sender, matching how the sending side set up its socket.
	/// </summary>
	private void HandleStreamHost(ByteStream bs, IQ iq)
	{
		try
		{
			if ((null == bs))
			{
				return;
			}
			_receiveSocks5Socket = new JEP65Socket();
			_receiveSocks5Socket.OnConnect += new ObjectHandler(receiveSocket_OnConnect);
			_receiveSocks5Socket.OnReceive += new BaseSocket.OnSocketDataHandler(receiveSocket_OnReceive);
			_receiveSocks5Socket.OnDisconnect += new ObjectHandler(receiveSocket_OnDisconnect);
			StreamHost[] hosts = bs.GetStreamHosts();
			foreach (StreamHost sh in hosts.Where((StreamHost sHost) => (null != sHost.Host)))
			{
				_receiveSocks5Socket.Address = sh.Host;
				_receiveSocks5Socket.Port = sh.Port;
				_receiveSocks5Socket.Target = _xmppCon.MyJID;
				_receiveSocks5Socket.Initiator = m_From;
				_receiveSocks5Socket.SID = m_Sid;
				_receiveSocks5Socket.ConnectTimeout = 5000L;
				_receiveSocks5Socket.SyncConnect();
				if ((_receiveSocks5Socket.Connected))
				{
					SendStreamHostUsedResponse(sh, iq);
					break;
				}
			}
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// The reply reuses the request id and names the chosen host's jid.
	/// </summary>
	private void SendStreamHostUsedResponse(StreamHost sh, IQ iq)
	{
		ByteStreamIq result = new ByteStreamIq(IqType.result, m_From)
		{
			Id = iq.Id
		};
		result.Query.StreamHostUsed = new StreamHostUsed(sh.Jid);
		_xmppCon.Send(result);
	}

	/// <summary>
	/// Picks the save folder (a "Received Files" folder beside the assembly by default), creates
	/// it, and keeps only the file-name part of the offered name. A resolved target whose folder
	/// differs from the save folder is rejected. An existing file of the same name is overwritten.
	/// </summary>
	private void receiveSocket_OnConnect(object sender)
	{
		try
		{
			m_startDateTime = DateTime.Now;
			string s;
			if (string.IsNullOrEmpty(saveAsPath))
			{
				s = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Received Files";
			}
			else
			{
				s = saveAsPath;
			}
			Directory.CreateDirectory(s);
			string baseDir = Path.GetFullPath(s).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			string target = Path.GetFullPath(Path.Combine(s, Path.GetFileName(file.Name)));
			string targetDir = Path.GetDirectoryName(target);
			if (targetDir == null || !string.Equals(targetDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), baseDir, StringComparison.OrdinalIgnoreCase))
			{
				throw new IOException("Invalid file name: " + file.Name);
			}
			m_FileStream = new FileStream(target, FileMode.Create);
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Each chunk goes straight to disk. Progress callbacks are spaced like the sending side.
	/// </summary>
	private void receiveSocket_OnReceive(object sender, byte[] data, int count)
	{
		try
		{
			m_FileStream.Write(data, 0, count);
			m_bytesTransmitted += count;
			if (((DateTime.Now - m_lastProgressUpdate).Seconds >= 1))
			{
				UpdateProgress();
			}
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// The transfer counts as complete only when the bytes received equal the offered size.
	/// Anything else is reported as "Cancel".
	/// </summary>
	private void receiveSocket_OnDisconnect(object sender)
	{
		try
		{
			m_FileStream.Close();
			m_FileStream.Dispose();
			if ((m_bytesTransmitted == m_lFileLength))
			{
				UpdateProgress();
				m_bytesTransmitted = 0;
			}
			else
			{
				m_bytesTransmitted = 0;
				if ((null != _FileProgressCallBack))
				{
					_FileProgressCallBack(this, new XMPPmethodsProgressCallBackArgs
					{
						Result = false, 
						ErrorStr = "Cancel"
					});
				}
				Logger.LogMessage(("<<<接收<<<文件：" + file.Name + "，来自：" + m_From.Bare + "<失败><原因：连接中断>"));
			}
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Sizes up to and including 1024 are whole bytes ("1024 Bytes"). Below 1048576 the size is in
	/// KB with one decimal, so 1536 gives "1.5 KB". Larger sizes are in MB, so 3145728 gives "3.0
	/// MB". The decimal separator follows the current culture.
	/// </summary>
	private string HRSize(long lBytes)
	{
		StringBuilder sb = new StringBuilder();
		string suffix = "Bytes";
		if (lBytes > 1024)
		{
			float transfer;
			if (lBytes < 1048576)	//1024*1024
			{
				suffix = "KB";
				transfer = Convert.ToSingle(lBytes) / 1024;
			}
			else
			{
				suffix = "MB";
				transfer = (Convert.ToSingle(lBytes) / 1048576);
			}
			sb.AppendFormat("{0:0.0} {1}", transfer, suffix);
		}
		else
		{
			float transfer = Convert.ToSingle(lBytes);
			sb.AppendFormat("{0:0} {1}", transfer, suffix);
		}
		return sb.ToString();
	}

	private void UpdateProgress()
	{
		m_lastProgressUpdate = DateTime.Now;
		// For example, 512 of 2048 bytes gives 25. A zero-length file divides 0 by 0 and gives
		// NaN.
		double percent = ((double)m_bytesTransmitted / m_lFileLength) * 100;
		if ((null != _FileProgressCallBack))
		{
			_FileProgressCallBack(this, new XMPPmethodsProgressCallBackArgs
			{
				Result = true, 
				Percent = percent, 
				Rate = GetHRByteRateString(), 
				Transmitted = HRSize(m_bytesTransmitted), 
				Remaining = GetHRRemainingTime()
			});
		}
	}

	/// <summary>
	/// Average rate since the transfer started. For example, 2097152 bytes after 4 seconds gives
	/// 524288 bytes per second, shown as "512.0 KB/s".
	/// </summary>
	private string GetHRByteRateString()
	{
		TimeSpan span = (DateTime.Now - m_startDateTime);
		if ((span.TotalSeconds != 0.0))
		{
			double bytesPerSecond = ((double)m_bytesTransmitted) / span.TotalSeconds;
			long longBytesPerSecond = Convert.ToInt64(bytesPerSecond);
			return (HRSize(longBytesPerSecond) + "/s");
		}
		return (HRSize(0) + "/s");
	}

	/// <summary>
	/// Remaining bytes divided by the average rate. A zero rate leaves 0 seconds, shown as "00s".
	/// For example, 90 seconds shows as "01m 30s"; hours appear only from one hour on.
	/// </summary>
	private string GetHRRemainingTime()
	{
		float totalSecondsRemaining = 0.0F;
		float lFileLength = m_lFileLength;
		float lBytesTransmitted = m_bytesTransmitted;
		float bytePerSecond = GetBytePerSecond();
		if ((bytePerSecond != 0.0))
			totalSecondsRemaining = (lFileLength - lBytesTransmitted) / bytePerSecond;
		TimeSpan nicerremaining = TimeSpan.FromSeconds(totalSecondsRemaining);
		string result;
		if ((0 == nicerremaining.Hours && 0 == nicerremaining.Minutes))
		{
			result = String.Format("{0:00}s", nicerremaining.Seconds);
		}
		else if (0 == nicerremaining.Hours)
		{
			result = String.Format("{0:00}m {1:00}s", nicerremaining.Minutes, nicerremaining.Seconds);
		}
		else
			result = String.Format("{0:00}h {1:00}m {2:00}s", nicerremaining.Hours, nicerremaining.Minutes, nicerremaining.Seconds);
		return (result);
	}

	/// <summary>
	/// Average bytes per second since the start, truncated to a whole number.
	/// </summary>
	private long GetBytePerSecond()
	{
		TimeSpan span = (DateTime.Now - m_startDateTime);
		double bytesPerSecond = (double)m_bytesTransmitted / span.TotalSeconds;
		return (long)(bytesPerSecond);
	}

	public void CreateConference(ConferenceObj obj)
	{
		try
		{
			newConference = obj;
			newConferenceJid = new Jid(newConference.Name + "@conference." + _jid.Server);
			newConference.JidName = newConferenceJid.Bare;
			muc.CreateReservedRoom(newConferenceJid, new IqCB(CreateConferenceBack));
			_xmppCon.MessageGrabber.Add(newConferenceJid, new BareJidComparer(), new MessageCB(OnConferenceMessage), null);
			_xmppCon.PresenceGrabber.Add(newConferenceJid, new BareJidComparer(), new PresenceCB(OnPresence), null);
			if ((!ConferenceDic.ContainsKey(newConference.JidName)))
			{
				ConferenceDic.Add(newConferenceJid.Bare, newConferenceJid);
			}
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	private void CreateConferenceBack(object sender, IQ iq, object obj)
	{
		try
		{
			// BadRequest counts as success along with no error, and the room's bare jid is passed
			// back as ReturnString.
			if ((((null != iq.Error) && iq.Error.Code == ErrorCode.BadRequest) || (null == iq.Error)) && (null != _ConferenceCreateCallBack))
			{
				_ConferenceCreateCallBack(this, new XMPPmethodsStringCallBackArgs
				{
					Result = true, 
					ErrorString = string.Empty, 
					ReturnString = iq.From.Bare
				});
			}
			else if ((null != iq.Error) && (null != _ConferenceCreateCallBack))
			{
				_ConferenceCreateCallBack(this, new XMPPmethodsStringCallBackArgs
				{
					Result = false, 
					ErrorString = (iq.Error.Code).ToString()
				});
			}
			// In every case a background thread waits a second, joins with FullName (or the jid
			// local part), accepts the default configuration, and then submits the custom one.
			ThreadStart starter = delegate
			{
				Thread.Sleep(1000);
				muc.JoinRoom(iq.From, string.IsNullOrEmpty(_loginUser.FullName) ? _xmppCon.MyJID.User : _loginUser.FullName, false);
				muc.AcceptDefaultConfiguration(newConferenceJid);
				SetConferenceConfiguration(newConference);
			};
			Thread thread = new Thread(starter)
			{
				IsBackground = true
			};
			thread.Start();
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Submits the room configuration form: the hidden FORM_TYPE field first, then name, up to 50
	/// users, description, not persistent and members only. The reply goes to
	/// SetConfigurationResult.
	/// </summary>
	private void SetConferenceConfiguration(ConferenceObj obj)
	{
		try
		{
			OwnerIq ownerIq = new OwnerIq(IqType.set, new Jid(obj.JidName));
			agsXMPP.protocol.x.data.Data xData = new agsXMPP.protocol.x.data.Data(XDataFormType.submit);
			Field formType = new Field(FieldType.Hidden) { Var = "FORM_TYPE" };
			formType.AddValue("http://jabber.org/protocol/muc#roomconfig");
			xData.AddField(formType);
			Field field = new Field
			{
				Var = "muc#roomconfig_roomname", 
				Type = FieldType.Text_Single
			};
			field.AddValue(obj.Name);
			xData.AddField(field);
			field = new Field
			{
				Var = "muc#roomconfig_maxusers", 
				Type = FieldType.List_Single
			};
			field.AddValue("50");
			xData.AddField(field);
			field = new Field
			{
				Var = "muc#roomconfig_roomdesc", 
				Type = FieldType.Text_Single
			};
			field.AddValue(obj.Description);
			xData.AddField(field);
			field = new Field
			{
				Var = "muc#roomconfig_persistentroom", 
				Type = FieldType.Boolean
			};
			field.AddValue("0");
			xData.AddField(field);
			field = new Field
			{
				Var = "muc#roomconfig_membersonly", 
				Type = FieldType.Boolean
			};
			field.AddValue("1");
			xData.AddField(field);
			ownerIq.Query.AddChild(xData);
			_xmppCon.IqGrabber.SendIq(ownerIq, new IqCB(SetConfigurationResult), null);
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	private void SetConfigurationResult(object sender, IQ iq, object data)
	{
		if ((null == iq.Error && _ConferenceSetCallBack != null))
		{
			_ConferenceSetCallBack(this, new XMPPmethodsCallBackArgs
			{
				Result = true, 
				ErrorString = string.Empty
			});
		}
		else if (((null != iq.Error) && (null != _ConferenceSetCallBack)))
		{
			_ConferenceSetCallBack(this, new XMPPmethodsCallBackArgs
			{
				Result = false, 
				ErrorString = (iq.Error.Code).ToString()
			});
		}
	}

	/// <summary>
	/// Joins with the same nickname rule as room creation and registers the same grabbers. The room
	/// is listed so status changes reach it.
	/// </summary>
	public void JoinConference(string jidName)
	{
		try
		{
			Jid r = new Jid(jidName);
			muc.JoinRoom(r, string.IsNullOrEmpty(_loginUser.FullName) ? _xmppCon.MyJID.User : _loginUser.FullName, false);
			_xmppCon.MessageGrabber.Add(r, new BareJidComparer(), new MessageCB(OnConferenceMessage), null);
			_xmppCon.PresenceGrabber.Add(r, new BareJidComparer(), new PresenceCB(OnPresence), null);
			if ((!ConferenceDic.ContainsKey(jidName)))
			{
				ConferenceDic.Add(jidName, r);
			}
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Only groupchat messages are handled. A message with a subject is a subject change: FromNick
	/// stays empty and ReturnString carries the subject. A delay stamp marks room history sent on
	/// joining.
	/// </summary>
	private void OnConferenceMessage(object sender, Message msg, object o)
	{
		try
		{
			if ((msg.Type == MessageType.groupchat))
			{
				if ((null == msg.Error))
				{
					if ((null != _ConferenceMessageReceiveCallBack))
					{
						XMPPmethodsStringCallBackArgs received = new XMPPmethodsStringCallBackArgs
						{
							Result = true,
							ErrorString = string.Empty,
							FromNick = ((string.IsNullOrEmpty(msg.Subject)) ? msg.From.Resource : string.Empty),
							FromUserName = msg.From.Bare,
							ReturnString = ((string.IsNullOrEmpty(msg.Subject)) ? msg.Body : msg.Subject)
						};
						if ((msg.XDelay != null))
						{
							received.ReturnTime = msg.XDelay.Stamp;
						}
						_ConferenceMessageReceiveCallBack(this, received);
					}
				}
				else if ((null != _ConferenceMessageReceiveCallBack))
				{
					_ConferenceMessageReceiveCallBack(this, new XMPPmethodsStringCallBackArgs
					{
						Result = false, 
						ErrorString = (msg.Error.Code).ToString(), 
						FromNick = msg.From.Resource, 
						FromUserName = msg.From.Bare, 
						ReturnString = string.Empty
					});
				}
			}
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	private void OnPresence(object sender, Presence pres, object o)
	{
		try
		{
			// Presences without room data are left to xmppCon_OnPresence.
			if (pres.MucUser == null)
				return;
			RosterUser roster = new RosterUser
			{
				NickName = pres.From.Resource, 
				// A room that hides real addresses gives no jid: the occupant is known by its nickname.
				UserName = pres.MucUser.Item.Jid?.Bare, 
				IsRemove = false
			};
			switch (pres.MucUser.Item.Role)
			{
				case Role.moderator:
					roster.ConferenceRole = ConferenceUserRole.Moderator;
					break;
				case Role.participant:
					roster.ConferenceRole = ConferenceUserRole.Participant;
					break;
				case Role.visitor:
					roster.ConferenceRole = ConferenceUserRole.Visitor;
					break;
				default:
					// Role none with an actor means someone removed the occupant, so it maps to
					// Kick. Without an actor the occupant simply left, so it maps to None.
					if (((pres.MucUser.Item.Role == Role.none && null == pres.MucUser.Item.Actor))) roster.ConferenceRole = ConferenceUserRole.None;
					else if (((pres.MucUser.Item.Role == Role.none && null != pres.MucUser.Item.Actor))) roster.ConferenceRole = ConferenceUserRole.Kick;
					break;
				}
			// Unavailable with no show marks the occupant for removal from the listener's list.
			if ((pres.Show == ShowType.NONE && pres.Type == PresenceType.available)) roster.UserType = UserStatusType.Online;
			else if ((pres.Show == ShowType.NONE && pres.Type == PresenceType.unavailable)) roster.IsRemove = true;
			else
			{
				switch (pres.Show)
				{
					case ShowType.away:
						roster.UserType = UserStatusType.Away;
						break;
					case ShowType.xa:
						roster.UserType = UserStatusType.XA;
						break;
					case ShowType.chat:
						roster.UserType = UserStatusType.Chat;
						break;
					case ShowType.dnd:
						roster.UserType = UserStatusType.DND;
						break;
				}
			}
			List<RosterUser> temp = new List<RosterUser>
			{
				roster
			};
			if ((null != _ConferenceUsersCallBack))
			{
				_ConferenceUsersCallBack(this, new XMPPmethodsRostersCallBackArgs
				{
					Result = true, 
					ErrorString = string.Empty, 
					ResultData = temp
				});
			}
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Groupchat goes to the bare room jid, and the room relays it to all occupants, this client
	/// included.
	/// </summary>
	public void SendConferenceMsg(string msgStr, string roombare)
	{
		try
		{
			Message mes = new Message
			{
				Type = MessageType.groupchat, 
				To = new Jid(roombare), 
				Body = msgStr
			};
			_xmppCon.Send(mes);
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Each string is parsed as a jid and invited through the room, with the reason text.
	/// </summary>
	public void InviteUsers(List<string> users, string reason, string roombare)
	{
		try
		{
			muc.Invite(users.Select((string t) => new Jid(t)).ToArray(), new Jid(roombare), reason);
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// The join waits a second on a background thread before calling JoinConference.
	/// </summary>
	private void ApproveAskForConference(string bare)
	{
		Thread thread = new Thread(() =>
		{
			Thread.Sleep(1000);
			JoinConference(bare);
		})
		{
			IsBackground = true
		};
		thread.Start();
	}

	/// <summary>
	/// The decline is addressed to the inviter through the room.
	/// </summary>
	private void RefuseAskForConference(string roombare, string userbare)
	{
		try
		{
			muc.Decline(new Jid(userbare), new Jid(roombare));
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Occupants are named by room nickname, not by jid. The same holds for granting voice and
	/// kicking below.
	/// </summary>
	public void RevokeVoiceConferenceUser(string roombare, string nickname)
	{
		try
		{
			muc.RevokeVoice(new Jid(roombare), nickname);
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	public void GrantVoiceConferenceUser(string roombare, string nickname)
	{
		try
		{
			muc.GrantVoice(new Jid(roombare), nickname);
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	public void KickConferenceUser(string roombare, string nickname)
	{
		try
		{
			muc.KickOccupant(new Jid(roombare), nickname);
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	public void ChangeConferenceSubject(string roombare, string name)
	{
		try
		{
			muc.ChangeSubject(new Jid(roombare), name);
		}
		catch (Exception exc)
		{
			Logger.LogMessage((exc.Message + "||" + exc.StackTrace));
		}
	}

	/// <summary>
	/// Removing the room from ConferenceDic stops SetStatusChange from sending presence to it. The
	/// leave uses the same nickname rule as joining.
	/// </summary>
	public void ExitConference(string roombare)
	{
		if ((ConferenceDic.ContainsKey(roombare)))
		{
			ConferenceDic.Remove(roombare);
		}
		muc.LeaveRoom(new Jid(roombare), string.IsNullOrEmpty(_loginUser.FullName) ? _xmppCon.MyJID.User : _loginUser.FullName);
	}

}
