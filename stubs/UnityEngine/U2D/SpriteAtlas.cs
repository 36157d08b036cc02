// Stand-in for UnityEngine.U2D.SpriteAtlas and SpriteAtlasManager: an atlas holds named sprites and hands out copies.
using System;
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public partial class SpriteAtlas : Object
    {
        private List<Sprite> _sprites = new List<Sprite>();

        public string tag { get { return name; } }
        public int spriteCount { get { return _sprites.Count; } }

        /// <summary>Packs sprites into the atlas, as the editor does when it builds one. Not a Unity member.</summary>
        public void Add(params Sprite[] sprites)
        {
            _sprites.AddRange(sprites);
        }

        /// <summary>A copy of the sprite of that name, or null.</summary>
        public Sprite GetSprite(string name)
        {
            Sprite found = _sprites.Find(s => s != null && s.name == name);
            return found != null ? Instantiate(found) : null;
        }

        public int GetSprites(Sprite[] sprites)
        {
            int n = Math.Min(sprites.Length, _sprites.Count);
            for (int i = 0; i < n; i++) sprites[i] = Instantiate(_sprites[i]);
            return n;
        }

        public bool CanBindTo(Sprite sprite)
        {
            return _sprites.Contains(sprite);
        }
    }

    public static class SpriteAtlasManager
    {
        /// <summary>Raised when a late-bound atlas is needed; nothing here binds atlases late, so the player never raises it.</summary>
        public static event Action<string, Action<SpriteAtlas>> atlasRequested;

        public static event Action<SpriteAtlas> atlasRegistered;
    }
}
