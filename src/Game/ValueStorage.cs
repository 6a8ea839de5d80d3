/*
 * An integer counter that never drops below zero and hands the new value to listeners after every
 * add or remove.
 */
using UnityEngine;

namespace Game
{
    public class ValueStorage
    {
        private int _value;
        public System.Action<int> OnValueChanged;

        public int ValueCount => _value;

        public void AddValue(int count)
        {
            _value += count;
            AfterChange();
        }

        public void RemoveValue(int count)
        {
            _value -= count;
            AfterChange();
        }

        private void AfterChange()
        {
            // For example 3 minus 5 gives -2, which clamps to 0 and is reported as 0.
            _value = Mathf.Clamp(_value, 0, int.MaxValue);
            OnValueChanged?.Invoke(_value);
        }
    }
}
