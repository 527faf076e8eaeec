/*
 * Keeps a per-level score and a running game score by listening to engine and gameboard messages,
 * and rebroadcasts the game score as scoreupdated after each change. Each tilesmatched adds the
 * current match points to both totals. Gameover adds a time bonus and also sends a scoresummary.
 * Point and bonus rates reset to their defaults on startnewgame and can be overridden by later
 * engine messages.
 */
using AbyssMatchFever.Engine.EventArgs;
using System;

namespace AbyssMatchFever.Engine.GameBoard
{
    public class ScoreManager : GameObject
    {
        const int _defaultTimeBonus = 10;
        const int _defaultMatchPoints = 10;

        int _curScore = 0;
        int _gameScore = 0;
        int _curMatchCount = 0;
        int _curTimeBonus = 0;
        int _curMatchPoints = 0;

        public ScoreManager(IMatchFeverEngine engine) : base(engine) { }

        public override void Message(MessagesArgs msgArgs)
        {
            if (msgArgs == null)
                return;

            if(msgArgs.From == "gameboard" && msgArgs.Title == "levelstarted")
            {
                _curMatchCount = 0;
                _curScore = 0;
            }
            
            if(msgArgs.From == "engine" && msgArgs.Title == "startnewgame")
            {
                _curScore = 0;
                _gameScore = 0;
                _curTimeBonus = _defaultTimeBonus;
                _curMatchPoints = _defaultMatchPoints;
                _curMatchCount = 0;
                _engine.DispatchEvent("scoremanager", "all", "scoreupdated", new object[] { _gameScore } );
            }

            if(msgArgs.From == "gameboard" && msgArgs.Title == "tilesmatched")
            {
                _curMatchCount++;
                _curScore += _curMatchPoints;
                _gameScore += _curMatchPoints;
                _engine.DispatchEvent("scoremanager", "all", "scoreupdated", new object[] { _gameScore });
            }

            // The messages above need no Args; the ones below read Args[0], so messages without
            // arguments stop here.
            if (msgArgs.Args == null || msgArgs.Args.Length < 1)
                return;

            if(msgArgs.From == "gameboard" && msgArgs.Title == "gameover")
            {
                var gameOverMsgArgs = msgArgs.Args[0] as GameOverArgs;
                // Example: a rate of 10 with 12 remaining gives 120, and the summary reports level
                // score, 120, their sum and the new game total.
                var timeBonus = _curTimeBonus * gameOverMsgArgs.TimeRemaining;

                _gameScore += timeBonus;
                _engine.DispatchEvent("scoremanager", "all", "scoreupdated", new object[] { _gameScore });

                _engine.DispatchEvent("scoremanager", "all", "scoresummary", new object[] { _curScore, timeBonus, _curScore + timeBonus, _gameScore });
            }
            else if(msgArgs.From == "engine" && msgArgs.Title == "tilepointschanged")
            {
                // A startnewgame arriving later sets this back to the default.
                _curMatchPoints = (msgArgs.Args[0] as int?).Value;
            }
            else if(msgArgs.From == "engine" && msgArgs.Title == "timebonuschanged")
            {
                _curTimeBonus = (msgArgs.Args[0] as int?).Value;
            }
        }
       
    }
}
