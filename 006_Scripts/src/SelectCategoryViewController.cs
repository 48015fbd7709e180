/*
 * Lets the player pick one of three offered categories for the current round and turns the pick
 * into a round. OnViewDidAppear binds the session's first three potential categories to the
 * category views, with SelectCategory as their callback. SelectCategory creates the round in the
 * session's six-slot round array, caches the session and starts Hide. After two seconds, Hide
 * either notifies the MiniGameChosen listeners or opens the question screen.
 */
using System;
using System.Collections;
using Assets.Scripts.GameLogic;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using QuizCore.Enums;
using QuizCore.Game;
using UnityEngine;

public class SelectCategoryViewController : MonoBehaviour, IViewModel<BeerQuizSession>, IViewController
{
    public GameObject Category1;
    public GameObject Category2;
    public GameObject Category3;
    public CategoryIconMapper CategoryIconMapping;
    private BeerQuizCategory _chosenCategory;
    /// <summary>
    /// Backing delegate for MiniGameChosen; Hide checks it for null to decide whether a listener
    /// handles mini-game rounds.
    /// </summary>
    private Action _miniGameChosen;

    public event Action MiniGameChosen
    {
        add { _miniGameChosen += value; }
        remove { _miniGameChosen -= value; }
    }

    public BeerQuizSession Model { get; private set; }

    public void OnViewDidAppear()
    {
        Model = ServiceLocator<ServiceContainer>.Instance.GetService<IGameManager<BeerQuizSession>>().GameSession;

        // Indexes 0 to 2 require PotentialCategories to hold at least three entries.
        Category1.GetComponent<CategoryView>().Init(Model.PotentialCategories[0], CategoryIconMapping, SelectCategory);
        Category2.GetComponent<CategoryView>().Init(Model.PotentialCategories[1], CategoryIconMapping, SelectCategory);
        Category3.GetComponent<CategoryView>().Init(Model.PotentialCategories[2], CategoryIconMapping, SelectCategory);
    }

    public void OnViewDidDisappear()
    {
    }

    public void SelectCategory(BeerQuizCategory category)
    {
        // Sent to this object and all its children before the round is created, without requiring
        // a receiver.
        BroadcastMessage("OnViewDidDisappear", SendMessageOptions.DontRequireReceiver);

        //rounds are created in advance
        if (Model.Rounds == null)
        {
            // A missing array is created with six empty slots. A shorter array is copied into a
            // new six-slot array, with existing rounds kept at their indexes. A longer array is
            // left as it is.
            Model.Rounds = new BeerQuizRound[6];
        }
        else if (Model.Rounds.Length < 6)
        {
            var tempArray = new BeerQuizRound[6];
            Model.Rounds.CopyTo(tempArray, 0);
            Model.Rounds = tempArray;
        }

        if (category.Type == CategoryType.Normal)
        {
            // Normal categories take their questions from PotentialQuestions under the category
            // name; a name missing from that dictionary makes the lookup throw.
            Model.Rounds[Model.CurrentRound] = new BeerQuizRound(Model.CurrentRound, category.Name,
                                                                 Model.PotentialQuestions[category.Name].
                                                                     ToArray(), true);
        }
        else //mini game
        {
            Model.Rounds[Model.CurrentRound] = new BeerQuizRound(Model.CurrentRound, category, true);
        }

        _chosenCategory = category;

        // The session is cached with the new round already stored at CurrentRound.
        ServiceLocator<ServiceContainer>.Instance.GetService<IBeerQuizSessionManager>().CacheSession(Model);
        StartCoroutine(Hide());
    }

    public IEnumerator Hide()
    {
        yield return new WaitForSeconds(2);

        // A mini-game with no MiniGameChosen subscriber falls back to the question screen, the
        // same as a normal category.
        if (_chosenCategory.Type == CategoryType.MiniGame)
        {
            if (_miniGameChosen != null)
            {
                _miniGameChosen.Invoke();
            }
            else
            {
                MonoSingleton<ScreenManager>.Instance.ChangeScreen(Assets.Scripts.Types.UIScreen.QuestionScreen, true);
            }
        }
        else
        {
            MonoSingleton<ScreenManager>.Instance.ChangeScreen(Assets.Scripts.Types.UIScreen.QuestionScreen, true);
        }
    }
}
