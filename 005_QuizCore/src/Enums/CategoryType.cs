/*
 * Category kind. Normal is another name for Question, whose value is 0.
 */
namespace QuizCore.Enums
{
	public enum CategoryType
	{
		Question,
		MiniGame,
		Normal = Question,
	}
}
