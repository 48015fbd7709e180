/*
 * Player models bound by Json.NET. User carries identity, rank, Elo and inventory JSON and
 * compares equal by UserId alone. StatsVersusUser adds win, loss and draw counts. RadarOpponent
 * adds distance, coordinates, location text and login time.
 */
using System;
using Evolution.Multiplayer;
using Newtonsoft.Json;

namespace Evolution.Social
{
    [Serializable]
    public class User : IEquatable<User>
    {
        public string Name;

        public int UserId;

        public string InventoryJson;

        public int Rank;

        public bool HasPremiumAccount;

        public int Elo;

        /// <summary>
        /// Marks this parameterless constructor as the one Json.NET calls before it fills the
        /// public fields.
        /// </summary>
        [JsonConstructor]
        public User()
        {
            
        }

        /// <summary>
        /// Only UserId is compared: user 7 named "A" equals user 7 named "B".
        /// </summary>
        public bool Equals(User other)
        {
            return this.UserId == other.UserId;
    }
    }

    public class StatsVersusUser : User
    {
        public int Won { get; set; }

        public int Lost { get; set; }

        public int Drawn { get; set; }

        /// <summary>
        /// Copies each User field into a new instance and starts all counters at zero.
        /// </summary>
        public static StatsVersusUser FromUser(User user)
        {
            return new StatsVersusUser
            {
                Won = 0,
                Lost = 0,
                Drawn = 0,
                Name = user.Name, 
                InventoryJson = user.InventoryJson, 
                Elo = user.Elo, 
                UserId = user.UserId, 
                HasPremiumAccount = user.HasPremiumAccount, 
                Rank = user.Rank,
            };
        }

        public override string ToString()
        {
            return $"Name: {Name} Won: {Won} Lost: {Lost} Drawn: {Drawn}";
        }
    }

    public class RadarOpponent : User
    {
        public float Distance;

        public int LoginTime;

        public float Latitude;

        public float Longitude;

        public string Location;
    }
}
