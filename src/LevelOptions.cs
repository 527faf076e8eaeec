/*
 * Describes one level as plain properties, which the engine reads when the level starts, and turns
 * its stored gravity description into a map object. GetGravityMap picks the map class from
 * GravityMapType, case-insensitively, and reads GravityMapDescription in the form that class
 * needs: a single enum name, or JSON for the array forms.
 */
using AbyssMatchFever.Engine.GameBoard;
using Newtonsoft.Json;
using System;

namespace AbyssMatchFever.Engine
{
    public class LevelOptions
    {
        public string[] FaceTiles { get; set; }

        public int TimeLimit { get; set; }

        public int TilePoints { get; set; }

        public int TimeBonus { get; set; }

        public string GravityMapType { get; set; }

        public string GravityMapDescription { get; set; }

        public IGravityMap GetGravityMap()
        {
            GravityDirection[] gravityDirection;
            // A null GravityMapType throws here; an unrecognised one reaches the default case and
            // throws.
            switch (GravityMapType.ToLower())
            {
                case "gravitymapsingledirection":
                    // The description is uppercased and parsed as an enum name, so 'left' is
                    // looked up as 'LEFT'.
                    return new GravityMapSingleDirection((GravityDirection)Enum.Parse(typeof(GravityDirection), GravityMapDescription.ToUpper()));
                case "gravitymapcolumndirection":
                    // A JSON array of directions; the row form below reads the same format.
                    gravityDirection = JsonConvert.DeserializeObject<GravityDirection[]>(GravityMapDescription);
                    return new GravityMapColumnDirection(gravityDirection);
                case "gravitymaprowdirection":
                    gravityDirection = JsonConvert.DeserializeObject<GravityDirection[]>(GravityMapDescription);
                    return new GravityMapRowDirection(gravityDirection);
                case "gravitymapfullmap":
                    // A JSON array of arrays of directions.
                    var gravityDirection2d = JsonConvert.DeserializeObject<GravityDirection[][]>(GravityMapDescription);
                    return new GravityMapFullMap(gravityDirection2d);
                default:
                    throw new Exception(string.Format("Unknown gravity map type in LevelOptions : {0}", GravityMapType));
            }
        }
    }
}
