namespace orekaji
{
    //剣のパラメータ
    public class CSword
    {
        /// <summary>
        /// Loaded from sword_list.xml; number is the index in the list, 9..17 being the rare
        /// variants of 0..8.
        /// </summary>
        public int number;
        public string name;
        public int att;
        public int sword_force;
        public int make_cap;
        public int make_count;
        public int conmake_lv;
        public int intimacy;
        public int rise_kajilv;
        public int count;

        // 属性の名前 (0 は無属性、1と4・2と5・3と6が反対の属性)
        public static string[] str_sorce = { "無", "火", "風", "光", "水", "土", "闇" };
    }
}
