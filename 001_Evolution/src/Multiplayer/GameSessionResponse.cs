using Evolution.Webservice.Consumers;
using UnityEngine;

namespace Evolution.Multiplayer
{
}
