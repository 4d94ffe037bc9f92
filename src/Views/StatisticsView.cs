/*
 * Fills the statistics screen from the current user profile: highest and average KQ as text, then
 * one percent result per category. Categories are sorted from highest to lowest percent. Entries
 * one to seven go under the strengths headline, in a column of three and a column of four. Entries
 * eight to ten go under the weaknesses headline. Each name column is matched line by line with a
 * percent column.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Views
{
    public class StatisticsView : ViewBase
    {
        public MainMenuView MainMenuView;
        public Text SummaryLeft;
        public Text SummaryRight;
        public Text Headline1;
        public Text Headline2;
        public Text Left1;
        public Text Left2;
        public Text Left3;
        public Text Right1;
        public Text Right2;
        public Text Right3;

        public GameObject HallOfFame;

        protected override void OnShow()
        {
            // The hall of fame object is shown only in the default game mode.
            HallOfFame.SetActive(GameMode.Current == GameModeType.Default);

            SummaryLeft.text = string.Format("{0}\n{1}", LocTerms.HighestKQ.ToUpper(), LocTerms.AverageKQ.ToUpper());
            // F1 gives one decimal place, so an average of 7.26 is shown as "7.3".
            SummaryRight.text = string.Format("{0:F1}\n{1:F1}", UserProfiles.Current.HighestKQ, UserProfiles.Current.GetAverageKQ());

            // The fixed indices 0 to 9 below need at least ten categories, or the list indexer
            // throws.
            var items = GetStatistics();

            Headline1.text = LocTerms.YourStrength.ToUpper();
            Left1.text = string.Format("{0}\n", LocTerms.Get(items[0].Category).ToUpper());
            Left1.text += string.Format("{0}\n", LocTerms.Get(items[1].Category).ToUpper());
            Left1.text += string.Format("{0}", LocTerms.Get(items[2].Category).ToUpper());

            Left2.text = string.Format("{0}\n", LocTerms.Get(items[3].Category).ToUpper());
            Left2.text += string.Format("{0}\n", LocTerms.Get(items[4].Category).ToUpper());
            Left2.text += string.Format("{0}\n", LocTerms.Get(items[5].Category).ToUpper());
            Left2.text += string.Format("{0}", LocTerms.Get(items[6].Category).ToUpper());

            Headline2.text = LocTerms.YourWeaknesses.ToUpper();
            Left3.text = string.Format("{0}\n", LocTerms.Get(items[7].Category).ToUpper());
            Left3.text += string.Format("{0}\n", LocTerms.Get(items[8].Category).ToUpper());
            Left3.text += string.Format("{0}", LocTerms.Get(items[9].Category).ToUpper());

            // Percent lines keep a trailing newline while the name lines do not, so a result of 85
            // is shown as "85 %".
            Right1.text = string.Format("{0} %\n", items[0].Percent);
            Right1.text += string.Format("{0} %\n", items[1].Percent);
            Right1.text += string.Format("{0} %\n", items[2].Percent);

            Right2.text = string.Format("{0} %\n", items[3].Percent);
            Right2.text += string.Format("{0} %\n", items[4].Percent);
            Right2.text += string.Format("{0} %\n", items[5].Percent);
            Right2.text += string.Format("{0} %\n", items[6].Percent);

            Right3.text = string.Format("{0} %\n", items[7].Percent);
            Right3.text += string.Format("{0} %\n", items[8].Percent);
            Right3.text += string.Format("{0} %\n", items[9].Percent);
        }

        private List<StatisticsRecord> GetStatistics()
        {
            var items = new List<StatisticsRecord>();
            foreach (var category in CategoryUtils.GetAll())
            { 
                var percent = UserProfiles.Current.GetCategoryResult(category);
                items.Add(new StatisticsRecord(category, percent));
            }

            // OrderByDescending is a stable sort, so categories with equal percents keep the order
            // given by CategoryUtils.GetAll.
            return items.OrderByDescending(a => a.Percent).ToList();
        }

        public void OnGoToMainMenuView()
        {
            SwitchAfterOut(MainMenuView);
        }

        /// <summary>
        /// The back key and the main-menu button both leave through the same switch to the main
        /// menu.
        /// </summary>
        protected override void OnBackKey()
        {
            OnGoToMainMenuView();
        }
    }

    /// <summary>
    /// Pairs a category with its percent result; both values are set once in the constructor.
    /// </summary>
    public class StatisticsRecord
    {
        public StatisticsRecord(Category category, int percent)
        {
            Category = category;
            Percent = percent;
        }

        public Category Category { get; private set; }

        public int Percent { get; private set; }
    }
}
