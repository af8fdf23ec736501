-- Sample rows for the stand-in database oblara (stubs/start loads them; REPLACE keeps it repeatable).
REPLACE INTO supporters VALUES
  ('STEAM_0:1:1001', 'Anna', 'VIP', '2026-11-01 12:00:00', 'Yearly donor', '2027-11-01 00:00:00', 'anna@example.org', 20, 1),
  ('STEAM_0:0:1002', 'Bertil', 'Head_Admin', '2026-10-15 09:30:00', 'Runs the server', NULL, 'bertil@example.org', 50, 0);
REPLACE INTO aliases VALUES
  ('STEAM_0:1:1001', 'Anna', '2026-12-10 20:15:00', 42, '127.0.0.1'),
  ('STEAM_0:1:1001', 'AnnaB', '2026-11-02 18:00:00', 3, '127.0.0.1'),
  ('STEAM_0:0:1002', 'Bertil', '2026-12-12 21:00:00', 17, '127.0.0.1');
REPLACE INTO blacklist VALUES
  ('STEAM_0:1:2001', 'Cheater', 'Wallhack', 'Bertil', 'Seen on demo', '2026-09-01 22:10:00');
REPLACE INTO admins VALUES ('bertil', 'secret', 1, 1, 1, 1), ('anna', 'secret', 1, 0, 0, 0);
REPLACE INTO maps VALUES
  ('de_dust2', 120, '2026-12-12 21:00:00', '2026-12-12 21:30:00', 0, 0, 0),
  ('cs_office', 80, '2026-12-11 20:00:00', '2026-12-11 20:40:00', 0, 1, 0);
REPLACE INTO maprates VALUES
  ('de_dust2', 'STEAM_0:1:1001', 'Anna', 5, '2026-12-12 21:30:00'),
  ('de_dust2', 'STEAM_0:0:1002', 'Bertil', 4, '2026-12-10 20:00:00'),
  ('cs_office', 'STEAM_0:1:1001', 'Anna', 3, '2026-12-11 20:40:00');
REPLACE INTO mapbalance VALUES
  ('de_dust2', '2026-12-12 21:00:00', 9, 7, 20),
  ('de_dust2', '2026-12-13 21:00:00', 5, 11, 18),
  ('cs_office', '2026-12-11 20:00:00', 4, 8, 14);
REPLACE INTO playerkdr VALUES ('STEAM_0:1:1001', 'Anna', 300, 150), ('STEAM_0:0:1002', 'Bertil', 120, 160);
DELETE FROM playersessions WHERE SteamID IN ('STEAM_0:1:1001', 'STEAM_0:0:1002');
INSERT INTO playersessions VALUES
  ('STEAM_0:1:1001', 'Anna', 'de_dust2', '2026-12-12 21:00:00', '2026-12-12 22:30:00'),
  ('STEAM_0:1:1001', 'Anna', 'cs_office', '2026-12-13 20:00:00', '2026-12-13 20:45:00'),
  ('STEAM_0:0:1002', 'Bertil', 'de_dust2', '2026-12-12 21:10:00', '2026-12-12 21:40:00');
DELETE FROM gadget;
INSERT INTO gadget VALUES (1, '2026-12-01 10:00:00', 'de_dust2', '2026-12-14 02:00:00', 'cs_office', 6, 4, 1, 0, '2026-12-14 02:30:00');
DELETE FROM gadget_players;
INSERT INTO gadget_players VALUES
  (1, 'STEAM_0:1:1001', 'Anna', 24, 20, 8, '2026-12-14 01:30:00', 'OB', 'Terrorist', 'VIP', '00:58:00', '127.0.0.1', 1),
  (2, 'STEAM_0:0:1002', 'Bertil', 10, 8, 12, '2026-12-14 02:05:00', 'OB', 'CounterTerrorist', 'Head_Admin', '00:25:00', '127.0.0.1', 0);
-- The maps the map server offers (files in stubs/www/downloads/csgo/maps, sizes and CRC32 to match),
-- the game's own maps, and MapManager at the version Program.cs passes.
DELETE FROM mapmanagermaps;
INSERT INTO mapmanagermaps VALUES
  ('de_oblara', 40000, 4174976491),
  ('aim_oblara', 25000, 401750303),
  ('cs_oblara_xmas', 30000, 2310705939);
REPLACE INTO originalmaps VALUES ('de_dust2'), ('de_inferno'), ('de_nuke'), ('cs_office');
REPLACE INTO programs VALUES ('MapManager', 5.3, 'http://downloads.example/download/MapManagerSetup.exe');
REPLACE INTO map_overviews VALUES ('de_dust2', 'de_dust2.jpg', 0), ('cs_office', 'cs_office.jpg', 1);
