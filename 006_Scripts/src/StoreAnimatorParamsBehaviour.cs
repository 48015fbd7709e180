/*
 * Remembers the latest parameter set for each animator parameter name. It applies that parameter
 * to the Animator at once, and applies all stored parameters again every time the object is
 * enabled. Values set earlier are therefore sent again after the object is re-enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreAnimatorParamsBehaviour : MonoBehaviour
{
	private Animator _animator;
	private readonly Dictionary<string, AnimatorParam> _params = new Dictionary<string, AnimatorParam>();

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    public void SetParam(AnimatorParam param)
    {
        // A later parameter with the same name replaces the earlier one, so only the newest value
        // is replayed.
        if (_params.ContainsKey(param.Name))
        {
            _params[param.Name] = param;
        }
        else
        {
            _params.Add(param.Name, param);
        }
        InitParameter(param);
    }

    private void OnEnable()
	{
		InitParameters();
	}

	private void InitParameter(AnimatorParam param)
	{
		switch (param.Type)
		{
			case AnimatorParameterType.Trigger:
				_animator.SetTrigger(param.Name);
				break;
			case AnimatorParameterType.Boolean:
				_animator.SetBool(param.Name, (bool)param.Value);
				break;
			case AnimatorParameterType.Float:
				_animator.SetFloat(param.Name, (float)param.Value);
				break;
			case AnimatorParameterType.Integer:
				_animator.SetInteger(param.Name, (int)param.Value);
				break;
			default:
				// Any other type throws. Value must also hold the matching type, or the cast
				// throws.
				throw new ArgumentOutOfRangeException();
		}
	}

    private void InitParameters()
	{
		foreach (var entry in _params)
		{
			InitParameter(entry.Value);
		}
	}
}
