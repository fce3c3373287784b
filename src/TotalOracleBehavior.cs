using UnityEngine;

namespace ModRequestsVol1.Scripts
{
    /// <summary>
    /// The behaviour of the oracles that Every Iterator spawns in the total_ai arena. It is no SSOracleBehavior, so the
    /// IL patches skip the game's code that reads one.
    /// </summary>
    public class TotalOracleBehavior : OracleBehavior
    {
        public TotalOracleBehavior(Oracle oracle) : base(oracle)
        {
        }

        /// <summary>
        /// Moves oracle index (0 to 4) to its own place in the room, since all five are built on one tile.
        /// </summary>
        public void Setup(int index)
        {
            Vector2 pos = new Vector2(250f + 120f * index, 350f);
            foreach (BodyChunk chunk in oracle.bodyChunks)
            {
                chunk.pos = pos;
            }
            oracle.abstractPhysicalObject.pos = oracle.room.GetWorldCoordinate(pos);
        }
    }
}
