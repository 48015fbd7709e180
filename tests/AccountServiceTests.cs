/*
 * Checks how requests recover from bad replies: after one empty reply, a timeout, or a reply that
 * is not JSON, the request goes out again and the caller's callback still runs once. The first
 * test also queues three reads after Manager.Exit and counts answers, ConnectionLost events and
 * server calls.
 */
using Evolution.Webservice.Consumers;
using Xunit;

namespace Tests
{
    public class AccountServiceTests : ServerTest
    {
        [Fact]
        public void EmptyReplyIsSentAgainAndCode3DropsTheQueuedRequests()
        {
            Register(Manager, "Anna");
            var keyValues = new KeyValueService(Manager);
            Server.EmptyReplies = 1;
            // EmptyReplies at 1 makes the first reply empty, so getting "2" back means the add was
            // sent again and its second reply was used.
            Assert.Equal("2", Wait<string>(cb => keyValues.AddValue("Coins", "PLAYERPREFS", 2, cb)));

            Manager.Exit();
            var lost = 0;
            var answers = 0;
            Manager.Connection.ConnectionLost += () => lost++;
            var sent = Server.Calls.Length;
            for (var i = 0; i < 3; i++) keyValues.GetValue("Coins", "PLAYERPREFS", _ => answers++);
            RunUntil(() => false, 1.5f);
            // Of the three reads queued after Exit, one reaches the server and is answered, the
            // connection is reported lost once, and the other two never reach the server.
            Assert.Equal((1, 1, sent + 1), (answers, lost, Server.Calls.Length));
        }

        [Fact]
        public void ATimedOutRequestIsAnsweredOnceAndAReplyThatIsNotJsonIsSentAgain()
        {
            Register(Manager, "Anna");
            var connection = Manager.Connection;
            connection.Timeout = 0;
            // A zero timeout makes the first send time out; raising it once a reconnect starts
            // lets the resend succeed, giving two server calls but one callback.
            connection.TryingToReconnect += () => connection.Timeout = 3;
            var answers = 0;
            var sent = Server.Calls.Length;
            new KeyValueService(Manager).GetValue("Coins", "PLAYERPREFS", _ => answers++);
            RunUntil(() => answers > 1, 2f);
            Assert.Equal((1, 0, sent + 2), (answers, connection.openConnections, Server.Calls.Length));

            var page = new Evolution.Web.EvoHttpRequest { Url = Server.Url + "Pictures/blank.png", Attempts = 30, HaltOnError = false };
            connection.Get(page);
            // The png reply is not JSON, so Attempts rising past its start value of 30 shows the
            // request went out again.
            Assert.True(RunUntil(() => page.Attempts > 30, 2f), "not sent again");
        }
    }
}
