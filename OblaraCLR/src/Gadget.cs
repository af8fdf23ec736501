/*
 * Models a snapshot of a game server read from the database. Gadget holds the server-wide state
 * and GadgetPlayer holds one connected player. Gadget.load copies each row of the gadget table
 * into its fields, then replaces the player list with one GadgetPlayer per gadget_players row.
 * Both classes turn stored start times into elapsed-time text measured against the local clock at
 * load time, so these spans grow stale until the next load. GadgetPlayer formats the span itself,
 * while Gadget passes it to StrUtil.timeToText.
 */
using System;
using System.Collections.Generic;
using FenbeTro.CLR;

namespace Oblara.CLR
{
    /// <summary>
    /// One player entry. The row constructor chains to the parameterless one, so any column that is
    /// NULL or absent keeps the defaults set there.
    /// </summary>
    public class GadgetPlayer : IDisposable
    {
        #region Constructors
        public GadgetPlayer()
        {
            m_steamID = "";
            m_name = "";
            m_score = 0;
            m_kills = 0;
            m_deaths = 0;
            m_connectionTime = "";
            m_connectionTimeSpan = "";
            m_clan = "";
            m_id = 0;
            // m_group is not set here, so it starts at its enum default, Public.
            m_team = PlayerTeam.NoTeam;
            m_time = "";
            m_address = "";
            m_alive = false;
        }

        /// <summary>
        /// A gadget_players row; Team and Group hold the enum names.
        /// </summary>
        public GadgetPlayer(SQLRow row) : this()
        {
            // getValue leaves the field untouched for a NULL or absent column. Non-integer text in
            // a numeric column makes int.Parse throw.
            row["ID"].getValue(ref m_id);
            m_steamID = row["SteamID"].StrValue;
            m_name = row["Name"].StrValue;
            row["Score"].getValue(ref m_score);
            row["Kills"].getValue(ref m_kills);
            row["Deaths"].getValue(ref m_deaths);
            m_connectionTime = row["ConnectionTime"].StrValue;
            // The span is computed once, here, against the current time.
            m_connectionTimeSpan = getTimeSpan(m_connectionTime);
            m_clan = row["Clan"].StrValue;
            // Enum.TryParse is case-sensitive, and on failure it sets the field to its default:
            // NoTeam for the team and Public for the group. Numeric text is accepted too, so "2"
            // becomes Terrorist.
            Enum.TryParse(row["Team"].StrValue, out m_team);
            Enum.TryParse(row["Group"].StrValue, out m_group);
            m_time = row["Time"].StrValue;
            m_address = row["Address"].StrValue;
            row["Alive"].getValue(ref m_alive);
        }
        #endregion
		
		#region Destructor
        private void releaseResources()
        {
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// free managed resources
                releaseResources();
			}
		}

        public new void Dispose()
        {
            Dispose(true);

            // Don't call finalizer:
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Public Enums
        public enum PlayerTeam
        {
            NoTeam,
            Spectator,
            Terrorist,
            CounterTerrorist
        }

        public enum PlayerGroup
        {
            Public,
            VIP,
            GBS,
            Guard_Admin_1,
            Guard_Admin_2,
            Guard_Admin_3,
            Clan_Admin,
            Head_Admin
        }
        #endregion

        #region Private members
        string m_steamID;
        string m_name;
        int m_score;
        int m_kills;
        int m_deaths;
        string m_connectionTime;
        string m_connectionTimeSpan;
        string m_clan;
        int m_id;
        PlayerTeam m_team;
        PlayerGroup m_group;
        string m_time;
        string m_address;
        System.Boolean m_alive;
        #endregion

        #region Public Members
        public string SteamID
        {
            get { return m_steamID; }
            set { m_steamID = value; }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public int Score
        {
            get { return m_score; }
            set { m_score = value; }
        }

        public int Kills
        {
            get { return m_kills; }
            set { m_kills = value; }
        }

        public int Deaths
        {
            get { return m_deaths; }
            set { m_deaths = value; }
        }

        public string ConnectionTime
        {
            get { return m_connectionTime; }
            set { m_connectionTime = value; }
        }

        public string ConnectionTimeSpan
        {
            get { return m_connectionTimeSpan; }
        }

        public string Clan
        {
            get { return m_clan; }
            set { m_clan = value; }
        }

        public int ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public PlayerTeam Team
        {
            get { return m_team; }
            set { m_team = value; }
        }

        public PlayerGroup Group
        {
            get { return m_group; }
            set { m_group = value; }
        }

        /// <summary>
        /// The guard, clan and head admin groups count as admin. GBS, Public, VIP and any value
        /// outside the enum give false.
        /// </summary>
        public bool Admin
        {
            get 
            {
                switch (m_group)
                {
                    case PlayerGroup.GBS:           { return false; }
                    case PlayerGroup.Guard_Admin_1: { return true; }
                    case PlayerGroup.Guard_Admin_2: { return true; }
                    case PlayerGroup.Guard_Admin_3: { return true; }
                    case PlayerGroup.Clan_Admin: { return true; }
                    case PlayerGroup.Head_Admin: { return true; }
                    case PlayerGroup.Public: { return false; }
                    case PlayerGroup.VIP: { return false; }
                }
                return false;
            }
        }

        public string Time
        {
            get { return m_time; }
            set { m_time = value; }
        }

        public string Address
        {
            get { return m_address; }
            set { m_address = value; }
        }

        public System.Boolean Alive
        {
            get { return m_alive; }
            set { m_alive = value; }
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Chooses a text form by the span's size: under a minute, the total seconds, which may
        /// carry a fraction such as 42.5; under an hour, m:s; under a day, h:m:s; otherwise
        /// d:h:m:s. Text that cannot be parsed gives an empty string.
        /// </summary>
        protected string getTimeSpan(string dateTimeStr)
        {
            try
            {
                System.DateTime date = Convert.ToDateTime(dateTimeStr);
                System.TimeSpan span = System.DateTime.Now - date;
                
                if (span.TotalSeconds < 60) { return span.TotalSeconds.ToString(); }
                // Minutes and Seconds are the components, not the totals, and they are not
                // zero-padded. For example, 125 seconds gives 2:5, and 1 hour 5 minutes 3 seconds
                // gives 1:5:3.
                if (span.TotalSeconds < 3600) { return span.Minutes.ToString() + ":" + span.Seconds.ToString();}
                if (span.TotalHours < 24) { return span.Hours.ToString() + ":" + span.Minutes.ToString() + ":" + span.Seconds.ToString();}
                return span.Days.ToString() + ":" + span.Hours.ToString() + ":" + span.Minutes.ToString() + ":" + span.Seconds.ToString();
            }
            catch (System.Exception ex)
            {
            }
            return "";

        }
        #endregion
    }
    /// <summary>
    /// Server-wide snapshot. Its fields stay empty or false until load runs. Online and the two
    /// span properties have no setters and change only through load.
    /// </summary>
    public class Gadget : IDisposable
    {
        #region Constructors
        public Gadget()
        {
            m_serverStart = "";
            m_serverStartSpan = "";
            m_map = "";
            m_mapStart = "";
            m_mapStartSpan = "";
            m_nextMap = "";
            m_online = false;
            m_terrorist_Score = 0;
            m_counterTerrorist_Score = 0;
            m_secure = false;
            m_passwordProtected = false;
            m_lastUpdated = "";
            m_players = new List<GadgetPlayer>();
        }
        #endregion
		
		#region Destructor
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
		}

        public new void Dispose()
        {
            Dispose(true);

            // Don't call finalizer:
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Private members
        string m_serverStart;
        string m_serverStartSpan;
        string m_map;
        string m_mapStart;
        string m_mapStartSpan;
        string m_nextMap;

        bool m_online;
        int m_terrorist_Score;
        int m_counterTerrorist_Score;
        bool m_secure;
        bool m_passwordProtected;
        string m_lastUpdated;

        List<GadgetPlayer> m_players;
        #endregion

        #region Public members
        public bool Online
        {
            get { return m_online; }
        }

        public string ServerStart
        {
            get { return m_serverStart; }
            set { m_serverStart = value; }
        }

        public string ServerStartSpan
        {
            get { return m_serverStartSpan; }
        }

        public string Map
        {
            get { return m_map; }
            set { m_map = value; }
        }

        public string MapStart
        {
            get { return m_mapStart; }
            set { m_mapStart = value; }
        }

        public string MapStartSpan
        {
            get { return m_mapStartSpan; }
        }

        public string NextMap
        {
            get { return m_nextMap; }
            set { m_nextMap = value; }
        }

        public int Terrorist_Score
        {
            get { return m_terrorist_Score; }
            set { m_terrorist_Score = value; }
        }

        public int CounterTerrorist_Score
        {
            get { return m_counterTerrorist_Score; }
            set { m_counterTerrorist_Score = value; }
        }

        public bool Secure
        {
            get { return m_secure; }
            set { m_secure = value; }
        }

        public bool PasswordProtected
        {
            get { return m_passwordProtected; }
            set { m_passwordProtected = value; }
        }

        public string LastUpdated
        {
            get { return m_lastUpdated; }
            set { m_lastUpdated = value; }
        }

        /// <summary>
        /// This is the live list, which each load clears and refills.
        /// </summary>
        public List<GadgetPlayer> Players
        {
            get { return m_players; }
        }
        #endregion

        #region Loading
        /// <summary>
        /// Reads the gadget row and its players; the spans count from now.
        /// </summary>
        public void load()
        {
            // Each row overwrites the fields, so with several rows the last one's values remain.
            // With no rows, the earlier values stay.
            foreach (SQLRow row in SQLManager.Instance.execCommand("SELECT * FROM gadget;"))
            {
                // A NULL column keeps whatever the constructor or the previous load left in the
                // field.
                row["Online"].getValue(ref m_online);
                m_serverStart = row["ServerStart"].StrValue;
                m_serverStartSpan = getTimeSpan(m_serverStart);
                m_map = row["Map"].StrValue;
                m_mapStart = row["MapStart"].StrValue;
                m_mapStartSpan = getTimeSpan(m_mapStart);
                m_nextMap = row["NextMap"].StrValue;
                row["Terrorist_Score"].getValue(ref m_terrorist_Score);
                row["CounterTerrorist_Score"].getValue(ref m_counterTerrorist_Score);
                row["Secure"].getValue(ref m_secure);
                row["PasswordProtected"].getValue(ref m_passwordProtected);
                m_lastUpdated = row["LastUpdated"].StrValue;
            }
            // The player list is rebuilt from scratch on each call, so GadgetPlayer objects from
            // an earlier load are no longer in Players.
            m_players.Clear();
            foreach (SQLRow row in SQLManager.Instance.execCommand("SELECT * FROM gadget_players;"))
            {
                m_players.Add(new GadgetPlayer(row));
            }
        }
        #endregion

        #region Protected members
        /// <summary>
        /// Formatting is delegated to StrUtil.timeToText, and any exception from parsing or
        /// formatting yields an empty string.
        /// </summary>
        protected string getTimeSpan(string dateTimeStr)
        {
            try
            {
                System.DateTime date = Convert.ToDateTime(dateTimeStr);
                System.TimeSpan span = System.DateTime.Now - date;
                return StrUtil.timeToText(span);
            }
            catch (System.Exception ex)
            {
            }
            return "";

        }
        #endregion
    }
}
