/*
 * Holds one leaderboard row's column cells as LayoutElement references and drives them from a
 * DataFilter and a GameplayEntry. SetFilter, SetNotApplicable and SetLoading only toggle which
 * cells are shown. Fill and SetEmpty write values through the components cache, which finds each
 * cell's Text, Image, FloatMonospaceText or StarBar on first use. Fill applies the filter first
 * unless the caller says it already did. Every write checks both the filter flag and a non-null
 * cell, so columns a row lacks are skipped. CopyLayout lets one set of cells take its widths from
 * another, such as a row matching its header.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LannoRen.Functionality.LeaderboardLayout
{
    /// <summary>
    /// Serializable so the cell references below can be assigned in the inspector of the Row or
    /// Head that holds this object.
    /// </summary>
    [Serializable]
    public class LayoutElements
    {
        /// <summary>
        /// Typed handles to the widgets inside each cell; notApplicable and loading stay as plain
        /// LayoutElements because they are only shown or hidden.
        /// </summary>
        public class Components
        {
            public Text position;
            public Image avatar;
            public Text playerName;
            public Text laps;
            public LannoRen.Layout.FloatMonospaceText time;
            public LannoRen.Layout.FloatMonospaceText engine;
            public Text score;
            public LannoRen.Layout.StarBar starBar;
            public LayoutElement notApplicable;
            public LayoutElement loading;
        }

        /// <summary>
        /// Lazily filled cache behind components; null means it is built again on next read, which
        /// Fill forces outside play mode.
        /// </summary>
        Components m_components;
        Sprite m_avatarSprite;

        public Components components
        {
            // Resolves all eight typed components in one pass on first read; a cell field that is
            // not assigned leaves its typed component null.
            get
            {
                if (m_components == null)
                {
                    m_components = new Components();

                    m_components.position = position != null ? position.GetComponent<Text>() : null;
                    m_components.avatar = avatar != null ? avatar.GetComponent<Image>() : null;
                    m_components.playerName = playerName != null ? playerName.GetComponent<Text>() : null;
                    m_components.laps = laps != null ? laps.GetComponent<Text>() : null;
                    m_components.time = time != null ? time.GetComponent<LannoRen.Layout.FloatMonospaceText>() : null;
                    m_components.engine = engine != null ? engine.GetComponent<LannoRen.Layout.FloatMonospaceText>() : null;
                    m_components.score = score != null ? score.GetComponent<Text>() : null;
                    m_components.starBar = starBar != null ? starBar.GetComponent<LannoRen.Layout.StarBar>() : null;
                    m_components.notApplicable = notApplicable;
                    m_components.loading = loading;
                }
                return m_components;
            }
        }

        /// <summary>
        /// Cell objects, one per column; each is a LayoutElement so its width can be copied and its
        /// GameObject toggled.
        /// </summary>
        public LayoutElement position;
        public LayoutElement avatar;
        public LayoutElement playerName;
        public LayoutElement laps;
        public LayoutElement time;
        public LayoutElement engine;
        public LayoutElement score;
        public LayoutElement starBar;
        public LayoutElement notApplicable;
        public LayoutElement loading;

        LayoutElement GetLayoutElement(Component component)
        {
            if (component != null)
            {
                return component.GetComponent<LayoutElement>();
            }
            return null;
        }

        /// <summary>
        /// Copies only the three width settings and leaves heights alone; nothing happens when
        /// either side is missing.
        /// </summary>
        public void CopyLayout(LayoutElement source, LayoutElement target)
        {
            if (target != null && source != null)
            {
                target.preferredWidth = source.preferredWidth;
                target.flexibleWidth = source.flexibleWidth;
                target.minWidth = source.minWidth;
            }
        }

        /// <summary>
        /// Gives each cell the widths of the matching cell in source, so these cells line up with
        /// another set, such as a header.
        /// </summary>
        public void CopyLayout(LayoutElements source)
        {
            CopyLayout(source.position, position);
            CopyLayout(source.avatar, avatar);
            CopyLayout(source.playerName, playerName);
            CopyLayout(source.laps, laps);
            CopyLayout(source.time, time);
            CopyLayout(source.engine, engine);
            CopyLayout(source.score, score);
            CopyLayout(source.starBar, starBar);
            CopyLayout(source.notApplicable, notApplicable);
            CopyLayout(source.loading, loading);
        }

        /// <summary>
        /// Shows each column exactly when its filter flag is set and always hides the notApplicable
        /// and loading placeholders, so this call also ends a not-applicable or loading display.
        /// </summary>
        public void SetFilter(DataFilter options)
        {
            if (position != null) position.gameObject.SetActive(options.position);

            if (avatar != null) avatar.gameObject.SetActive(options.avatar);

            if (playerName != null) playerName.gameObject.SetActive(options.playerName);

            if (laps != null) laps.gameObject.SetActive(options.laps);

            if (time != null) time.gameObject.SetActive(options.time);

            if (engine != null) engine.gameObject.SetActive(options.engine);

            if (score != null) score.gameObject.SetActive(options.score);

            if (starBar != null) starBar.gameObject.SetActive(options.starbar);

            if (notApplicable != null) notApplicable.gameObject.SetActive(false);

            if (loading != null) loading.gameObject.SetActive(false);
        }

        /// <summary>
        /// Hides every data cell and shows only the notApplicable placeholder; SetFilter brings the
        /// columns back.
        /// </summary>
        public void SetNotApplicable()
        {
            if (position != null) position.gameObject.SetActive(false);
            if (avatar != null) avatar.gameObject.SetActive(false);
            if (playerName != null) playerName.gameObject.SetActive(false);
            if (laps != null) laps.gameObject.SetActive(false);
            if (time != null) time.gameObject.SetActive(false);
            if (engine != null) engine.gameObject.SetActive(false);
            if (score != null) score.gameObject.SetActive(false);
            if (starBar != null) starBar.gameObject.SetActive(false);
            if (notApplicable != null) notApplicable.gameObject.SetActive(true);
            if (loading != null) loading.gameObject.SetActive(false);
        }

        /// <summary>
        /// Same as SetNotApplicable but shows only the loading placeholder.
        /// </summary>
        public void SetLoading()
        {
            if (position != null) position.gameObject.SetActive(false);
            if (avatar != null) avatar.gameObject.SetActive(false);
            if (playerName != null) playerName.gameObject.SetActive(false);
            if (laps != null) laps.gameObject.SetActive(false);
            if (time != null) time.gameObject.SetActive(false);
            if (engine != null) engine.gameObject.SetActive(false);
            if (score != null) score.gameObject.SetActive(false);
            if (starBar != null) starBar.gameObject.SetActive(false);
            if (notApplicable != null) notApplicable.gameObject.SetActive(false);
            if (loading != null) loading.gameObject.SetActive(true);
        }

        /// <summary>
        /// Passing false for setupLayout skips SetFilter for callers that already applied the
        /// filter, so visibility stays as it is and only the values change.
        /// </summary>
        public void Fill(DataFilter options, Gameplay.GameplayEntry entry, bool setupLayout = true)
        {
            // Outside play mode the cached lookups are dropped, so they are found again from the
            // current cells on every edit-time fill.
            if (!Application.isPlaying) { m_components = null; }
            if (setupLayout) SetFilter(options);

            if (options.score && score != null)
            {
                components.score.text = entry.score.ToString();
            }
            if (options.starbar && starBar != null)
            {
                // Cast before dividing: 2 stars gives 2f / 3 = 0.667, where integer division 2 / 3
                // would give 0.
                components.starBar.ratio = (float)entry.star / 3;
            }
            if (options.time && time != null)
            {
                components.time.Value = entry.time;
            }
            if (options.engine && engine != null)
            {
                components.engine.Value = entry.engine;
            }
            if (options.laps && laps != null)
            {
                components.laps.text = entry.laps.ToString();
            }

            if(options.position && position != null)
            {
                components.position.text = entry.additionalData.position.ToString();
            }

            // The sprite is replaced only when the entry has an avatar texture; otherwise the
            // previous sprite stays.
            if (options.avatar && entry.additionalData.avatar != null && avatar != null)
            {
                if (m_avatarSprite != null) UnityEngine.Object.Destroy(m_avatarSprite);
                m_avatarSprite = entry.additionalData.avatar.CreateSpriteFromTexture();
                components.avatar.sprite = m_avatarSprite;
            }

            if (options.coinBonus)
            {
            }
            if (options.coinsCollected)
            {
            }
            if (options.playerName && playerName != null)
            {
                components.playerName.text = entry.additionalData.playerName;
            }
        }

        /// <summary>
        /// Blanks the text of filtered-in columns without changing visibility; the star bar and
        /// avatar keep their current state.
        /// </summary>
        public void SetEmpty(DataFilter options)
        {
            if (options.score && score != null)
            {
                components.score.text = string.Empty;
            }
            if (options.time && time != null)
            {
                components.time.text = string.Empty;
            }
            if (options.engine && engine != null)
            {
                components.engine.text = string.Empty;
            }
            if (options.laps && laps != null)
            {
                components.laps.text = string.Empty;
            }
            if (options.position && position != null)
            {
                components.position.text = string.Empty;
            }

            if (options.avatar && avatar != null)
            {
            }

            if (options.coinBonus)
            {
            }
            if (options.coinsCollected)
            {
            }
            if (options.playerName && playerName != null)
            {
                components.playerName.text = string.Empty;
            }
        }
    }
}
