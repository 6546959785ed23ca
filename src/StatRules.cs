/*
 * Pairs a completion check with an optional action. CheckRules runs the check and, when it is
 * true, marks the rule finished and fires the action.
 */
using System;

public class StatRules
{
	public bool isFinished
	{
		get; private set;
	}
	private readonly Func<bool> _finishCondition;
	private readonly Action _onFinish;

	public StatRules(Func<bool> finishCondition, Action onFinish = null)
	{
		_onFinish = onFinish;
		_finishCondition = finishCondition;
	}

	public void CheckRules()
	{
		if (_finishCondition.Invoke())
		{
			isFinished = true;
			_onFinish?.Invoke();
		}
	}
}
