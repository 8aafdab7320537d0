namespace orekaji.Manager.Scene
{
    //---------------------------------------------------------------------
    // CScene_manager
    // 今のシーンを更新・描画する。set_next で予約したシーンは次の更新で init される。
    //---------------------------------------------------------------------
    public class CScene_manager
    {
        private IScene scene;
        private IScene next_scene;

        public CScene_manager(IScene first_scene)
        {
            next_scene = first_scene;
        }

        /// <summary>
        /// Keeps the next scene; the current one finishes this frame (CMain_scene saves its XML
        /// after set_next, and the next scene's init reads it).
        /// </summary>
        public void set_next(IScene next)
        {
            next_scene = next;
        }

        public void update(Game1 game)
        {
            if (next_scene != null)
            {
                scene = next_scene;
                next_scene = null;
                scene.init(game, this);
            }
            scene.update(game, this);
        }

        public void draw(Game1 game)
        {
            scene.draw(game, this);
        }

        public void save(Game1 game)
        {
            scene.save(game, this);
        }
    }
}
