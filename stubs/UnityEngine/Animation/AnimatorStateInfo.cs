// Stand-in for UnityEngine.AnimatorStateInfo, written for this project: headless, not Unity.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string _name;
        private readonly float _normalizedTime;

        internal AnimatorStateInfo(string name, float normalizedTime)
        {
            _name = name;
            _normalizedTime = normalizedTime;
        }

        /// <summary>Time in the state over its length; keeps growing past 1 while a looping state repeats.</summary>
        public float normalizedTime => _normalizedTime;

        public bool IsName(string name) => _name != null && (name == _name || name == "Base Layer." + _name);
    }
}
