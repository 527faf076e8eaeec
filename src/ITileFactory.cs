/*
 * Creates tiles by texture name, timed poofs, and connectors along a path of points.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

namespace AbyssMatchFever.Engine
{
    public interface ITileFactory
    {
        GameObject CreateTile(string texture);
        GameObject CreatePoof(TimeSpan span);

        GameObject CreateConnector(List<Vector2> path);
    }
}
