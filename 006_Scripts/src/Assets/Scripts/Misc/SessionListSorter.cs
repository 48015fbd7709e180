/*
 * Orders quiz sessions newest first by LastResponseTime, either bare or as the key of a
 * session/value pair; both compare y against x, so a sort comes out in descending order.
 */
using System.Collections.Generic;
using QuizCore.Game;

namespace Assets.Scripts.Misc
{
	class SessionListSorter: IComparer<BeerQuizSession>
	{
		public int Compare(BeerQuizSession x, BeerQuizSession y)
		{
			return y.LastResponseTime.CompareTo(x.LastResponseTime);
		}
	}

	class SessionListGameObjectSorter<T> : IComparer<KeyValuePair<BeerQuizSession, T>>
	{
		public int Compare(KeyValuePair<BeerQuizSession, T> x, KeyValuePair<BeerQuizSession, T> y)
		{   
			return y.Key.LastResponseTime.CompareTo(x.Key.LastResponseTime);
		}
	}
}
