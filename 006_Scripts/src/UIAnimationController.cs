/*
 * Drives a view's Animator from view lifecycle calls and answer results. Appearing clears isHidden
 * and idle, then a coroutine waits until layer 0 is out of transition and in the DoNothing state
 * before it sets idle. Disappearing sets isHidden. OnShowResult fires ShowCorrect or ShowWrong,
 * depending on whether the answer mask counts this object's AnswerView index as correct. Awake
 * caches the Animator that every other call uses.
 */
using System;
using System.Collections;
using Evolution.Interfaces;
using QuizCore.Enums;
using QuizCore.Game;
using UnityEngine;


[RequireComponent(typeof(Animator)),]
public class UIAnimationController : MonoBehaviour, IViewController
{
    private Animator _animator;

    public void OnShowResult(BeerAnswerMask mask)
    {
        try
        {
            var answerView = GetComponent<AnswerView>();
            // Without an AnswerView on this object the call does nothing.
            if(answerView == null)
                return;

            if (BeerQuestionHelper.IsAnswerCorrect(mask, answerView.AnswerIndex))
            {
                Debug.Log("SettingTrigger ShowCorrect");
                _animator.SetTrigger("ShowCorrect");
            }
            else
            {
                Debug.Log("SettingTrigger ShowWrong");
                _animator.SetTrigger("ShowWrong");
            }

        }
        catch (Exception)
        {
            Debug.Log("No AnswerView Found on this");
        }

    }
    public void OnViewDidAppear()
    {
        _animator.SetBool("isHidden", false);
        _animator.SetBool("idle", false);
        StartCoroutine(EnablePanelDelayed(_animator));
    }

    IEnumerator EnablePanelDelayed(Animator anim)
    {
        bool closedStateReached = false;
        
        // Waiting one frame lets the animator react to the bools just set before its state is
        // first checked.
        yield return null;
        
        while (!closedStateReached)
        {
            if (!anim.IsInTransition(0))
            {
                // State is read only outside transitions, so a blend toward DoNothing does not
                // count as reaching it.
                closedStateReached = anim.GetCurrentAnimatorStateInfo(0).IsName("DoNothing");
                if (closedStateReached)
                {
                    break;
                }
            }

            yield return null;
        }
        Debug.Log("Setting Idle");
        anim.SetBool("idle", true);
    }

    public void OnViewDidDisappear()
    {
        _animator.SetBool("isHidden", true);
    }

    void Awake()
    {
        _animator = GetComponent<Animator>();
    }
}
