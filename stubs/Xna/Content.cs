// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Content: assets are read as they are, not built by the
// content pipeline: a Texture2D from <RootDirectory>/<name>.png, a SpriteFont from
// <RootDirectory>/<name>.spritefont. Unload disposes what was loaded.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        private List<IDisposable> loaded = new List<IDisposable>();

        public string RootDirectory { get; set; }

        public T Load<T>(string assetName)
        {
            string path = Path.Combine(RootDirectory, assetName);
            IDisposable asset;
            if (typeof(T) == typeof(SpriteFont))
            {
                asset = new SpriteFont(path + ".spritefont");
            }
            else
            {
                asset = new Texture2D(path + ".png");
            }
            loaded.Add(asset);
            return (T)asset;
        }

        public void Unload()
        {
            foreach (IDisposable asset in loaded)
            {
                asset.Dispose();
            }
            loaded.Clear();
        }
    }
}
