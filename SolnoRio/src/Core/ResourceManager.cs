/*
 * Loads content assets through a ContentManager rooted at "Content" and keeps each loaded asset by
 * name. Repeated loads of the same name return the stored object, and Unload drops everything.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace SolnoRio.Core
{
    public class ResourceManager
    {
        private Game game;
        private ContentManager manager;
        /// <summary>
        /// Cache from asset name to loaded object; each name is stored at most once.
        /// </summary>
        private Dictionary<String, Object> dict = new Dictionary<string, object>();

        public ResourceManager(Game g)
        {
            game = g;
            manager = new ContentManager(game.Services);
            manager.RootDirectory = "Content";
        }

        public T Load<T>(string name)
        {
            if (dict.ContainsKey(name))
            {
                // Cast to the requested type; asking for the same name with an unrelated T throws
                // InvalidCastException.
                return (T)dict[name];
            }
            else
            {
                T asset = manager.Load<T>(name);
                dict.Add(name, asset);
                return asset;
            }
        }

        public void Unload()
        {
            // Clearing the cache first means no stored reference points at content after the
            // manager unloads and disposes it.
            dict.Clear();
            manager.Unload();
            manager.Dispose();
        }
    }
}
