/*
 * Row classes for three SQLite tables: sqlite-net maps each class to a table and each property to
 * a column of the same name. ZCATEGORY and ZCOUNTER hold answered and correct tallies tied to an
 * integer ZPLAYER, and ZPLAYER holds a named record's lesson, level, scores and volumes.
 */
using SQLite;
using SQLite4Unity3d;

namespace Assets.Scripts.DataMigration
{
    public class ZCATEGORY
    {
        #region DB table definition

        /// <summary>
        /// With AutoIncrement and PrimaryKey, SQLite assigns Z_PK when a row is inserted, and
        /// sqlite-net writes the new key back into the object.
        /// </summary>
        [AutoIncrement, PrimaryKey]
        public int Z_PK { get; set; }
        public int ZANSWEREDCOUNTER { get; set; }
        public int ZCORRECTCOUNTER { get; set; }
        public int ZPLAYER { get; set; }

        #endregion
    }

    public class ZCOUNTER
    {
        #region DB table definition

        [AutoIncrement, PrimaryKey]
        public int Z_PK { get; set; }
        public int ZANSWERED { get; set; }
        public int ZCORRECT { get; set; }
        public int ZPLAYER { get; set; }
        public int ZQUESTION { get; set; }

        #endregion
    }

    public class ZPLAYER
    {
        #region DB table definition

        [AutoIncrement, PrimaryKey]
        public int Z_PK { get; set; }
        public int ZLESSON { get; set; }
        public int ZLEVEL { get; set; }
        public int ZORDER { get; set; }
        public int ZQUESTION { get; set; }
        public float ZBESTSCORE { get; set; }
        public float ZMUSICVOLUME { get; set; }
        public float ZSCORE { get; set; }
        public float ZSOUNDVOLUME { get; set; }
        public float ZTOTALSCORE { get; set; }
        public string ZNAME { get; set; }

        #endregion
    }
}
