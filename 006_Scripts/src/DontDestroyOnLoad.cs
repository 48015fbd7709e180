/*
 * Keeps the GameObject it is attached to, with its children, alive across scene loads by marking
 * it in Awake.
 */
using UnityEngine;
using Evolution.Common;
using Evolution.Social;
using Evolution.UI.Popup;
using Evolution.Webservice;
using Evolution.Webservice.Interfaces;
using QuizCore;
using QuizCore.Game;

public class DontDestroyOnLoad : MonoBehaviour
{
    private void Awake()
    {
        GameObject.DontDestroyOnLoad(gameObject);
    }
}
