using GarageGames.Torque.Core;

namespace TorqueCombat
{
    /// <summary>
    /// A player's health and energy. Player1 uses Player1Health; Player2 spends PlayerEnergy
    /// before Player2Health, and its energy comes back once SinceHit has run down.
    /// </summary>
    class PlayerCollisionComponent : TorqueComponent
    {
        private int _player1Health = 10;
        private int _player2Health = 10;
        private float _playerEnergy = 10.0f;
        private float _sinceHit = 0.0f;

        public int Player1Health
        {
            get { return _player1Health; }
            set { _player1Health = value; }
        }

        public int Player2Health
        {
            get { return _player2Health; }
            set { _player2Health = value; }
        }

        public float PlayerEnergy
        {
            get { return _playerEnergy; }
            set { _playerEnergy = value; }
        }

        public float SinceHit
        {
            get { return _sinceHit; }
            set { _sinceHit = value; }
        }
    }
}
