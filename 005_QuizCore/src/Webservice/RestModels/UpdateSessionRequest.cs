/*
 * Bodies for the updatesession and updatesessions calls, each wrapping BeerQuizSession objects.
 */
using QuizCore.Game;

namespace QuizCore.Webservice.RestModels
{
    class UpdateSessionRequest
    {
        public BeerQuizSession GameSession;
    }
    class BatchUpdateSessionRequest
    {
        public BeerQuizSession[] GameSessions;
    }
}
