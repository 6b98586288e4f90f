/*
 * Groups the three dublon signals so that one object can be injected. Subtract carries a cost, a
 * success callback, a failure callback and a placement. DelayedSubtract hands a continuation to
 * its success callback. Add carries an amount and a placement.
 */
using System;
using Zenject;

namespace Dublons.Signals
{
	public class DublonSignals
	{
		public readonly Subtract DublonSubtract;
		public readonly DelayedSubtract DublonDelayedSubtract;
		public readonly Add DublonAdd;

		public DublonSignals(
			Subtract dublonSubtract,
			DelayedSubtract dublonDelayedSubtract,
			Add dublonAdd )
		{
			DublonSubtract = dublonSubtract;
			DublonDelayedSubtract = dublonDelayedSubtract;
			DublonAdd = dublonAdd;
		}
	}

	public class Subtract : Signal<int, Action, Action, string, Subtract>
	{
	}
	
	public class DelayedSubtract : Signal<int, Action<Action>, Action, string, DelayedSubtract>
	{
	}

	public class Add : Signal<int, string, Add>
	{
	}
}
