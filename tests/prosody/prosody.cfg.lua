-- Prosody for the XMPP tests and the example (src/agsXMPPMethods): accounts on "localhost", registered in band,
-- plain sign-in without TLS on 127.0.0.1:5222, rooms on conference.localhost, and the SOCKS5
-- bytestream proxy as the component "127.0.0.1" on port 7777 (the proxy's JID is also its address).
-- Rooms show members' real JIDs, so that an invitation comes from the inviter's own JID.
-- mod_approval_subscribes, beside this file, makes an approval sent without a request subscribe the
-- contact, as the original server did. Prosody changes into data_path after reading this, so the
-- folder of this file is made absolute here.
-- Start: mkdir -p /tmp/zennolio-prosody && prosody -F --config tests/prosody/prosody.cfg.lua
run_as_root = true
pidfile = "/tmp/zennolio-prosody/prosody.pid"
data_path = "/tmp/zennolio-prosody"
certificates = "/tmp/zennolio-prosody"
log = { info = "/tmp/zennolio-prosody/prosody.log" }
interfaces = { "127.0.0.1" }
c2s_ports = { 5222 }
s2s_ports = { }
http_ports = { }
https_ports = { }
proxy65_ports = { 7777 }
proxy65_interfaces = { "127.0.0.1" }
local here = debug.getinfo(1, "S").source:match("^@(.*)/")
plugin_paths = { here:sub(1, 1) == "/" and here or ENV_PWD .. "/" .. here }
modules_enabled = { "roster", "saslauth", "disco", "register", "vcard", "offline", "ping", "posix", "approval_subscribes" }
modules_disabled = { "s2s", "tls" }
authentication = "internal_plain"
allow_registration = true
min_seconds_between_registrations = 0
c2s_require_encryption = false
allow_unencrypted_plain_auth = true

VirtualHost "localhost"

Component "conference.localhost" "muc"
    restrict_room_creation = false
    muc_room_default_public_jids = true

Component "127.0.0.1" "proxy65"
    proxy65_acl = { "localhost" }
