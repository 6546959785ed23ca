/*
 * Shows one level's leaderboard, either global or friends only, in a fixed-size table. LoadData
 * clears the rows, registers this panel with the platform services and the leaderboards proxy, and
 * requests entries. The data-ready event then sets the availability flag, while the rows are
 * filled through PopulateRowsWithData and PopulateMyScoreRow. PreviousPage and NextPage move the
 * view one rank at a time through the proxy's cached entries. Each frame, OnUpdate shows the
 * loading, connection-failure or table sub-panel from the public flags.
 */
namespace LannoRen.Functionality
{
    public class LeaderboardsPanel : LannoRen.Functionality.PlayerPanel
    {
        [UnityEngine.SerializeField]
        private bool isFriendsPanel;
        public bool connectionFaild;
        public bool loadingAdditionaData;
        public LannoRen.Functionality.LeaderboardLayout.Table table;
        private bool m_isDataAvailable;
        private bool m_isLoading;
        private bool gettingNextPage;
        private bool gettingPreviousPage;
        public LannoRen.Layout.Panel loadingAdditionalDataPanel;
        public LannoRen.Layout.Panel connectionFaildPanel;
        public LannoRen.Layout.Panel tablePanel;
        public int startFillingTableFromRank;
        private Gameplay.Level currentLevel;
        /// <summary>
        /// 1-based rank shown in the first table row; reset to 1 on every activate, deactivate and reload.
        /// </summary>
        private int currentFirstRowPosition = 1;

        protected override void OnEnable()
        {
            // These subscriptions follow the component's enabled state rather than its activation,
            // so data-ready and player-removed events arrive even while the panel is deactivated.
            PlayersControllerProxy.OnSpecificPlayerRemoved += this.OnPlayerRemoved;
            XboxDataPlatformAndLiveServices.OnLeaderboardDataReady += this.OnDataReady;
        }

        protected override void OnDisable()
        {
            PlayersControllerProxy.OnSpecificPlayerRemoved -= this.OnPlayerRemoved;
            XboxDataPlatformAndLiveServices.OnLeaderboardDataReady -= this.OnDataReady;
        }

        public void OnDataReady()
        {
            this.m_isDataAvailable = true;
            this.loadingAdditionaData = false;
        }

        public bool IsFriendsPanel()
        {
            return this.isFriendsPanel;
        }

        private void OnPlayerRemoved(ulong id)
        {
            // In effect this is true only when players remain and the removed ID is not the first
            // player's. Removing the first player, or removing the last one so that none remain,
            // does not trigger a reload.
            if((Gameplay.GameplayController.players.Count == 0 || Gameplay.GameplayController.players[0].profile.ID != id) && Gameplay.GameplayController.players.Count > 0)
            {
                this.currentFirstRowPosition = 1;
                // The cached entries are cleared before the request, so paging cannot read results
                // from the previous list.
                SingletonBehaviour<XboxDataPlatformAndLiveServices>.instance.leaderboardContainer.ResetDataInContainer();
                SingletonBehaviour<XboxDataPlatformAndLiveServices>.instance.ListLeaderboards(this.GetCurrentTrackName(), this.isFriendsPanel);
            }
        }

        public void OnOnlineStateChanged(ConsoleUtils.XboxOneOnlineState newState)
        {
            var state = (int)newState;
            // Only enum values 0 and 1 set the flag. This class only ever sets it to true, so the
            // table stays hidden until something outside the class clears it.
            if(state == 0 || state == 1)
                this.connectionFaild = true;
        }

        public void SetDataAvailable()
        {
            this.m_isDataAvailable = true;
        }

        public bool isDataAvailable
        {
            get
            {
                return this.m_isDataAvailable;
            }

            private set
            {
                this.m_isDataAvailable = value;
            }
        }

        public bool isLoading
        {
            get
            {
                return this.m_isLoading;
            }

            private set
            {
                this.m_isLoading = value;
            }
        }

        public void LoadData(Gameplay.Level level)
        {
            // The rows are marked not applicable first, so the previous level's results are not
            // shown while the new ones load.
            this.SetNotAplicable();
            this.currentLevel = level;
            this.startFillingTableFromRank = 0;
            this.currentFirstRowPosition = 1;
            this.m_isLoading = true;
            this.m_isDataAvailable = false;
            // The services hold one slot for each panel kind, so loading a panel replaces any
            // earlier panel of the same kind.
            if(this.isFriendsPanel)
                SingletonBehaviour<XboxDataPlatformAndLiveServices>.instance.friendsLeaderboardsPanel = this;
            else
                SingletonBehaviour<XboxDataPlatformAndLiveServices>.instance.globalLeaderboardsPanel = this;
            SingletonBehaviour<LeaderboardsProxy>.instance.SetCurrentLeaderboard(this);
            // levelPreffName is the key for the leaderboard, and GetCurrentTrackName returns it
            // again for reloads.
            SingletonBehaviour<LeaderboardsProxy>.instance.LoadLeaderboardEntries(level.levelPreffName, this.isFriendsPanel ? LeaderboardsType.Friends : LeaderboardsType.Global);
        }

        private bool IsTableFull()
        {
            // The table counts as full when its last row's player-name element is active.
            return this.table.rows[this.table.count - 1].layoutElements.components.playerName.IsActive();
        }

        private int GetRankFromFirstRow()
        {
            return this.currentFirstRowPosition;
        }

        public void PopulateMyScoreRow(LeaderboardsEntry myEntry)
        {
            this.PopulateRank(myEntry, this.table.myRow);
        }

        public void PopulateRowsWithData(LeaderboardsEntry[] entries)
        {
            var num = entries.Length;
            // Extra entries are dropped. For example, 15 entries in a 10-row table fill rows 0 to
            // 9. With 3 entries, rows 3 and onward keep their previous contents.
            if(entries.Length > this.table.count)
                num = this.table.count;
            for(int i = 0; i < num; i++)
            {
                this.PopulateRank(entries[i], this.table.rows[i]);
            }
        }

        private void PopulateRank(LeaderboardsEntry data, LannoRen.Functionality.LeaderboardLayout.Row rowToPopulate)
        {
            // position always comes from GlobalRank, even on the friends panel, and isNewHighscore
            // is always false for fetched entries.
            var inputData = new Gameplay.GameplayEntry
            {
                time = data.DriftTime,
                laps = data.Laps,
                engine = data.HorsePower,
                score = data.Score,
                additionalData = new Gameplay.GameplayEntry.NoneSerializedData
                {
                    avatar = data.Avatar,
                    isNewHighscore = false,
                    playerName = data.Name,
                    position = data.GlobalRank
                }
            };
            rowToPopulate.Fill(SingletonBehaviour<LeaderboardsProxy>.instance.DataFilterSettings, inputData, true);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            this.loadingAdditionalDataPanel.SetActivateWithRedundantCheck(this.loadingAdditionaData);
            this.connectionFaildPanel.SetActivateWithRedundantCheck(this.connectionFaild);
            // The table is hidden whenever the connection has failed, whatever the other flags
            // say.
            this.tablePanel.SetActivateWithRedundantCheck(!this.connectionFaild);
        }

        public void SetNotAplicable()
        {
            if(this.table.useMeRow)
                this.table.myRow.layoutElements.SetNotApplicable();
            for(int i = 0; i < this.table.rows.Count; i++)
            {
                this.table.rows[i].layoutElements.SetNotApplicable();
            }
        }

        /// <summary>
        /// OnDeactivate passes true, so SkipLoading does not call Deactivate again from inside
        /// deactivation.
        /// </summary>
        public void SkipLoading(bool skipDeactivate = false)
        {
            if(this.isLoading)
                this.isLoading = false;
            this.isDataAvailable = false;
            if(!skipDeactivate)
                this.Deactivate(false);
        }

        public void FakeWaitingProcess()
        {
            // Loading ends only after OnDataReady or SetDataAvailable has set the availability
            // flag.
            if(this.isDataAvailable)
                this.isLoading = false;
        }

        protected override void OnAwake()
        {
            base.OnAwake();
        }

        protected override void OnActivate(bool instant = true)
        {
            base.OnActivate(instant);
            this.currentFirstRowPosition = 1;
        }

        protected override void OnDeactivate(bool instant = true)
        {
            base.OnDeactivate(instant);
            this.SkipLoading(true);
            this.startFillingTableFromRank = 0;
            this.currentFirstRowPosition = 1;
            this.loadingAdditionaData = false;
            this.gettingNextPage = false;
            this.gettingPreviousPage = false;
        }

        public string GetCurrentTrackName()
        {
            return this.currentLevel.levelPreffName;
        }

        [LannoRen.Layout.SmartEventBinding]
        private void PreviousPage()
        {
            if(!this.IsActivated)
                return;
            // The view scrolls by one rank, not by a full page. For example, with the first row at
            // rank 5 and 10 rows, the first row moves to rank 4 and the rows show cached ranks 4
            // to 13.
            if(this.GetRankFromFirstRow() > 1 && SingletonBehaviour<LeaderboardsProxy>.instance.GetEntryFromCachedArray(this.currentFirstRowPosition - 1) != null)
            {
                this.currentFirstRowPosition = this.GetRankFromFirstRow() - 1;
                for(int i = 0; i < this.table.count; i++)
                {
                    var entry = SingletonBehaviour<LeaderboardsProxy>.instance.GetEntryFromCachedArray(this.currentFirstRowPosition + i);
                    // Filling stops at the first missing cached entry, and the rows after it keep
                    // their earlier contents.
                    if(entry == null)
                    {
                        break;
                    }
                    this.PopulateRank(entry, this.table.rows[i]);
                }
            }
        }

        [LannoRen.Layout.SmartEventBinding]
        private void NextPage()
        {
            if(!this.IsActivated)
                return;
            // This needs a full table and a cached entry just past the last visible row. For
            // example, with the first row at rank 1 and 10 rows, rank 11 must be cached, and the
            // view then shows ranks 2 to 11.
            if(this.IsTableFull() && SingletonBehaviour<LeaderboardsProxy>.instance.GetEntryFromCachedArray(this.currentFirstRowPosition + this.table.count) != null)
            {
                this.currentFirstRowPosition = this.GetRankFromFirstRow() + 1;
                for(int i = 0; i < this.table.count; i++)
                {
                    var entry = SingletonBehaviour<LeaderboardsProxy>.instance.GetEntryFromCachedArray(this.currentFirstRowPosition + i);
                    if(entry == null)
                    {
                        break;
                    }
                    this.PopulateRank(entry, this.table.rows[i]);
                }
            }
        }
    }
}
