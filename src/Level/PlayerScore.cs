/*
 * Plain mutable value holding one player's number, score, health points and hit ratio, each
 * exposed through a get/set property with no checks.
 */
namespace TorqueCombat.Level
{
    /// <summary>
    /// Wrapper for player rankings.
    /// </summary>
    internal struct PlayerScore
    {
        private int _playerNum;
        private int _score;
        private int _healthPoints;
        private float _hitRatio;

        /// <summary>
        /// Because this is a struct, setting a property on a copy, for example one read out of a
        /// collection, leaves the stored value unchanged; reassign the whole value instead.
        /// </summary>
        public int PlayerNum
        {
            get
            {
                return _playerNum;
            }

            set
            {
                _playerNum = value;
            }
        }

        public int HealthPoints
        {
            get
            {
                return _healthPoints;
            }

            set
            {
                _healthPoints = value;
            }
        }

        public int Score
        {
            get
            {
                return _score;
            }

            set
            {
                _score = value;
            }
        }

        public float HitRatio
        {
            get
            {
                return _hitRatio;
            }

            set
            {
                _hitRatio = value;
            }
        }
    }
}
