/*
 * Keeps a 3×3 grid of background tiles around the character and shifts this object by a fraction
 * of the character's movement for parallax. Start copies the inspector tiles into the grid row by
 * row. Each LateUpdate in the Game, Menu or FuelOff state applies parallax first and then checks
 * whether the character is more than half a tile away from the middle tile. If it is, the row or
 * column on the far side jumps three tiles ahead, and the grid indices rotate so that [1,1] is
 * again the middle. Reset lays the tiles out around the origin again.
 */
using Assets.Scripts.Game.ObjectPool;
using Assets.Scripts.Game.States;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class BackgroundScroller : MonoBehaviour
    {
        /// <summary>
        /// Share of the character's movement added to this object each frame: 0 leaves it still,
        /// and 1 moves it fully with the character.
        /// </summary>
        [Range(0f, 1f)]
        [SerializeField]
        private float _parallaxSpeed;
        /// <summary>
        /// Tile size in world units; tiles are spaced by it and wrapped by three times it.
        /// </summary>
        [SerializeField]
        private Vector2 _distance;
        [Space]
        [SerializeField]
        private Transform[] _initParts;

        private Transform _transform;
        private Vector3 _lastPosition;
        private int _size;
        private Vector2 _halfDistance;
        /// <summary>
        /// Row 0 is the top and column 0 is the left, as laid out by Reset; SwapRows depends on
        /// this orientation.
        /// </summary>
        private Transform[,] _parts;
        private GameStateManager _gameStateManager;

        private Transform Character => GameController.Instance.Character.Transform;
        private Transform Mid => _parts[1, 1];
        private GameStateManager GameStateManager => _gameStateManager ?? (_gameStateManager = GameController.Instance.GameStateManager);

        private void Awake()
        {
            _size = 3;
            _transform = transform;
            _halfDistance = _distance / 2;
        }

        private void Start()
        {
            InitParts();
        }

        private void LateUpdate()
        {
            var name = GameStateManager.CurrentState.GetName();
            if (name != States.State.Game &&
                name != States.State.Menu && 
                name != States.State.FuelOff)
            {
                return;
            }

            Parallax();
            CheckPositions();
        }

        void Parallax()
        {
            // Movement is measured from the previous LateUpdate's position. After Reset zeroes
            // _lastPosition, the first frame measures from the origin.
            var deltaMovement = Character.position - _lastPosition;
            _transform.position += deltaMovement * _parallaxSpeed;
            _lastPosition = Character.position;
        }

        /// <summary>
        /// At most one direction is handled per frame, vertical first. A diagonal exit wraps the
        /// row on one frame and the column on a later one.
        /// </summary>
        void CheckPositions()
        {
            if (Character.position.y > Mid.position.y + _halfDistance.y)
            {
                SwapRows(ReGaneratePlace.Top);
                return;
            }

            if (Character.position.y < Mid.position.y - _halfDistance.y)
            {
                SwapRows(ReGaneratePlace.Bottom);
                return;
            }

            if (Character.position.x > Mid.position.x + _halfDistance.x)
            {
                SwapRows(ReGaneratePlace.Right);
                return;
            }

            if (Character.position.x < Mid.position.x - _halfDistance.x)
            {
                SwapRows(ReGaneratePlace.Left);
                return;
            }
        }

        public void StartGame()
        {
            Reset();
        }

        public void Reset()
        {
            _lastPosition = Vector3.zero;
            _transform.position = Vector3.zero;

            // Starts at the top-left centre (-d.x, +d.y); each column steps right by d.x and each
            // row steps down by d.y. With 10×10 tiles, the centres run from (-10,10) to (10,-10),
            // and [1,1] sits at the origin.
            var pos = new Vector3(-_distance.x, _distance.y);
            for (var i = 0; i < _parts.GetLength(0); i++)
            {
                for (var j = 0; j < _parts.GetLength(1); j++)
                {
                    _parts[i, j].position = pos + VectorUtility.Right * _distance.x * j;
                }
                
                pos -= VectorUtility.Up * _distance.y;
            }
        }

        private void SwapRows(ReGaneratePlace place)
        {
            // Moving up: the bottom row goes from one tile below the old middle to three heights
            // higher, which is one tile above the new middle.
            if (place == ReGaneratePlace.Top)
            {
                for (var i = 0; i < _size; i++)
                {
                    var tmp = _parts[2, i];
                    _parts[2, i] = _parts[1, i];
                    _parts[1, i] = _parts[0, i];
                    _parts[0, i] = tmp;

                    tmp.position += VectorUtility.Up * _distance.y * 3;
                }

                return;
            }

            // Moving down mirrors the upward case: the top row becomes the bottom row.
            if (place == ReGaneratePlace.Bottom)
            {
                for (var i = 0; i < _size; i++)
                {
                    var tmp = _parts[0, i];
                    _parts[0, i] = _parts[1, i];
                    _parts[1, i] = _parts[2, i];
                    _parts[2, i] = tmp;

                    tmp.position += VectorUtility.Down * _distance.y * 3;
                }

                return;
            }

            // Moving right: each left-column tile moves three widths to become the new right
            // column.
            if (place == ReGaneratePlace.Right)
            {
                for (var i = 0; i < _size; i++)
                {
                    var tmp = _parts[i, 0];
                    _parts[i, 0] = _parts[i, 1];
                    _parts[i, 1] = _parts[i, 2];
                    _parts[i, 2] = tmp;

                    tmp.position += VectorUtility.Right * _distance.x * 3;
                }

                return;
            }

            if (place == ReGaneratePlace.Left)
            {
                for (var i = 0; i < _size; i++)
                {
                    var tmp = _parts[i, 2];
                    _parts[i, 2] = _parts[i, 1];
                    _parts[i, 1] = _parts[i, 0];
                    _parts[i, 0] = tmp;

                    tmp.position += VectorUtility.Left * _distance.x * 3;
                }

                return;
            }
        }

        private void InitParts()
        {
            // Skips rebuilding when the grid already exists, so a second call does not read the
            // cleared _initParts.
            if (_parts != null && _parts.Length > 0)
            {
                return;
            }

            _parts = new Transform[_size, _size];

            var counter = 0;
            for (var i = 0; i < _parts.GetLength(0); i++)
            {
                for (var j = 0; j < _parts.GetLength(1); j++)
                {
                    _parts[i, j] = _initParts[counter];
                    counter++;
                }
            }

            // After this line, the grid is the only reference to the tiles.
            _initParts = null;
        }
    }
}
