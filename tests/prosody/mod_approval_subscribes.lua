-- Stand-in for the server rule that agsXMPPmethods relies on (it treats a contact as mutual once it has sent
-- its approval): an approval sent to a local contact who has not asked for one, which prosody
-- would keep as a pre-approval (RFC 6121 3.4), subscribes that contact at once. So after an
-- accepted contact request both sides see each other's presence.
local rostermanager = require "core.rostermanager";
local jid = require "util.jid";

module:hook("pre-presence/bare", function(event)
	local origin, stanza = event.origin, event.stanza;
	if stanza.attr.type ~= "subscribed" or not origin.username then return; end
	local contact = jid.bare(stanza.attr.to);
	local node, host = jid.split(contact);
	if not node or not prosody.hosts[host] or prosody.hosts[host].type ~= "local"
		or rostermanager.is_contact_pending_in(origin.username, origin.host, contact) then
		return;
	end
	-- As if the contact had asked: its request waits here and is outstanding on its side, so
	-- the approval is applied to both rosters by the usual presence handling that follows.
	rostermanager.set_contact_pending_out(node, host, jid.join(origin.username, origin.host));
	rostermanager.set_contact_pending_in(origin.username, origin.host, contact);
end, 1);
