/*
 * On each real change, records the previous value and calls every subscribed action, in
 * subscription order, with the new value.
 */
namespace Torvivio.Patterns {
	using System;
	using System.Collections.Generic;

	public class Observable<T> where T : IComparable<T> {
		private List<Action<T>> _observers;
		private T _value;

		public Observable() {
			_observers = new List<Action<T>>();
		}

		public T Value {
			get {
				return _value;
			}

			set {
				// A null stored value changes only to non-null; otherwise CompareTo decides, so
				// equal values neither update LastValue nor notify.
				bool changed = _value == null ? value != null : _value.CompareTo(value) != 0;
				if (changed) {
					LastValue = _value;
					_value = value;
					Notify(_value);
				}
			}
		}

		public T LastValue {get; private set;}

		public void Subscribe(Action<T> observer) {
			_observers.Add(observer);
		}

		public void Unsubscribe(Action<T> observer) {
			_observers.Remove(observer);
		}

		public void UnsubscribeAll() {
			_observers.Clear();
		}

		private void Notify(T newValue) {
			// Count is re-read each pass, so actions added during notification also run.
			for (int i = 0; i < _observers.Count; i++) {
				_observers[i].Invoke(newValue);
			}
		}

		public override string ToString() {
			return Value.ToString();
		}

		public static implicit operator Observable<T>(T tValue) {
			// Builds a fresh instance with no subscribers.
			return new Observable<T>() {
				Value = tValue
			};
		}

		public static implicit operator T(Observable<T> d) {
			return d.Value;
		}

	}
}
