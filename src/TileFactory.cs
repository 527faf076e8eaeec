/*
 * Pools game objects by key so that tiles, poofs and connectors are reused instead of built again.
 * Each create method finds the list for its key and takes the first object whose Running flag is
 * false. A found object goes through SystemSetup, and a poof or connector is also initialized with
 * its new data. Otherwise a new object is built, set up and added to the list. Lists only grow,
 * and an object is handed out again only once its Running flag reads false.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AbyssMatchFever.Engine
{
    public class TileFactory : ITileFactory
    {
        private IMatchFeverEngine _engine;
        /// <summary>
        /// Keys are the texture name for tiles, Poof.TextureName for poofs and "Connector" for
        /// connectors.
        /// </summary>
        private Dictionary<string, List<GameObject>> _readyObjects;
        private List<GameObject> _activeObjects;
        
        public TileFactory(IMatchFeverEngine engine)
        {
            _engine = engine;
            _readyObjects = new Dictionary<string, List<GameObject>>();
            _activeObjects = new List<GameObject>();
        }

        public GameObject CreateTile(string textureName)
        {
            // A key's list is created the first time that key is requested.
            if (!_readyObjects.ContainsKey(textureName))
                _readyObjects.Add(textureName, new List<GameObject>());

            // A linear scan, so its cost grows with the number of objects ever created under this
            // key.
            var objInactive = _readyObjects[textureName].
                                Where(x => x.Running == false).
                                FirstOrDefault();

            if(objInactive != null)
            {
                objInactive.SystemSetup();
                return objInactive;
            }

            var tex = _engine.GetTexture(textureName);
            // The texture is fixed when the tile is built, so keying the pool by texture name lets
            // a reused tile keep the right texture.
            GameObject newObj = new GameBoard.Tile(_engine, tex);
            newObj.SystemSetup();
            _readyObjects[textureName].Add(newObj);
            return newObj;
        }


        public GameObject CreatePoof(TimeSpan span)
        {
            var textureName = GameBoard.Poof.TextureName;
            if (!_readyObjects.ContainsKey(textureName))
                _readyObjects.Add(textureName, new List<GameObject>());

            var objInactive = _readyObjects[textureName].
                                Where(x => x.Running == false).
                                FirstOrDefault();

            if (objInactive != null)
            {
                objInactive.SystemSetup();
                // A new poof gets the span through its constructor, while a reused one gets the
                // new span only through Initialize.
                objInactive.Initialize(span);
                return objInactive;
            }

            GameObject newObj = new GameBoard.Poof(_engine, span);
            newObj.Initialize(span);
            newObj.SystemSetup();
            _readyObjects[textureName].Add(newObj);
            return newObj;
        }


        public GameObject CreateConnector(List<Vector2> path)
        {
            var textureName = "Connector";
            if (!_readyObjects.ContainsKey(textureName))
                _readyObjects.Add(textureName, new List<GameObject>());

            var objInactive = _readyObjects[textureName].
                                Where(x => x.Running == false).
                                FirstOrDefault();

            if (objInactive != null)
            {
                objInactive.SystemSetup();
                // A reused connector takes its new path through Initialize, just as a reused poof
                // takes its span.
                objInactive.Initialize(path);
                return objInactive;
            }

            GameObject newObj = new GameBoard.Connector(_engine, path);
            newObj.Initialize(path);
            newObj.SystemSetup();
            _readyObjects[textureName].Add(newObj);
            return newObj;
        }
    }
}
