/*
 * Holds one player's score and level under a gamer tag fixed at construction.
 */
namespace SolleRex.Component
{
	public class HighScore
	{
		public string GamerTag {
			get;
			private set;
		}

		public int Score {
			get;
			set;
		}

		public int Level {
			get;
			set;
		}

		public HighScore(string gamerTag)
		{
			this.GamerTag = gamerTag;
		}
	}
}
