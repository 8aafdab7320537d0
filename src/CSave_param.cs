namespace orekaji
{
    //セーブデータ
    public class CSave_param
    {
        /// <summary>
        /// Saved to save.xml by XmlSerializer; a new one has nothing chosen (-1).
        /// </summary>
        public int Selected_country { get; set; }
        public int Selected_sword_L { get; set; }
        public int Selected_sword_R { get; set; }
        public int Total_battle_experience { get; set; }
        public int Total_kaji_experience { get; set; }
        public int Total_make_sword { get; set; }

        public CSave_param()
        {
            Selected_country = -1;
            Selected_sword_L = -1;
            Selected_sword_R = -1;
        }
    }
}
