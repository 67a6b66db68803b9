// Stand-in for UnityEngine.UI.Slider, written for this project: headless, not Unity.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged => m_OnValueChanged ??= new SliderEvent();

        public float minValue
        {
            get => m_MinValue;
            set
            {
                if (m_MinValue == value) return;
                m_MinValue = value;
                Set(m_Value, true);
            }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set
            {
                if (m_MaxValue == value) return;
                m_MaxValue = value;
                Set(m_Value, true);
            }
        }

        public float value
        {
            get => m_Value;
            set => Set(value, true);
        }

        public void SetValueWithoutNotify(float input) => Set(input, false);

        private void Set(float input, bool notify)
        {
            // Clamps only; Unity's Slider also rounds the value here when wholeNumbers is on, and
            // then updates its fill and handle, neither of which this stub has.
            float clamped = input < m_MinValue ? m_MinValue : input > m_MaxValue ? m_MaxValue : input;
            if (m_Value == clamped) return;
            m_Value = clamped;
            if (notify) onValueChanged.Invoke(clamped);
        }
    }
}
