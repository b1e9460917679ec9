/*
 * Declares a game state whose Enter and Exit hooks do nothing.
 */
namespace LORVINEX
{
    public class GSSocialTest : GameState
    {
        public GSSocialTest()
        {
        }

        public override  void Enter()
        {
        }

        public override  void Exit()
        {
        }
    }
}
