namespace orekaji.Scene
{
    //---------------------------------------------------------------------
    // CXML_const_param
    // XML で定義 & プログラムで値を格納（ロード演算許可）
    // 標準ライブラリに XML で保存する仕組みがあるので用意されていれば採用するとよい。
    // あるいはリフレクションに関する記事を参考に自作すると便利。
    // また Microsoft.Xna では XMLパーサプロジェクトと XML を繋ぐとよいので確認されたし。
    // XML の機能は むか～し、CG の掲示板で有志が配布していたと思うので確認されたし。
    //---------------------------------------------------------------------
    public class CXML_const_param
    {
        /// <summary>
        /// These defaults apply until values loaded from the settings file overwrite the public
        /// fields.
        /// </summary>
        public float CMP_EFF_SPEED_ = 0.3f;         // 成長速度
        /// <summary>
        /// Growth limit for the effect; with speed 0.3 per step, reaching 15 takes 50 steps.
        /// </summary>
        public float CMP_EFF_MAX_SIZE_ = 15f;       // 成長量
    }

}
