/*
 * Keeps a square zone of pooled obstacles, coins and fuel points around the moving character, and
 * fills it with random placements that do not overlap. Update watches how far the character has
 * drifted from the zone center. When it has drifted far enough, Update moves the center by one
 * fifth of the zone and starts ReGenerate. That pass returns objects behind the zone to the pool,
 * collects the objects near the new strip as collision candidates, and fills the strip over
 * several frames. StartGame fills the whole zone at once, and NextPoint places each fuel point on
 * a circle around the character. The count of fuel points reached drives obstacle unlocks, counts
 * and radii.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Finish;
using Assets.Scripts.Game.Obstacles;
using Assets.Scripts.Game.ObjectPool;
using Assets.Scripts.Game.Player;
using Assets.Scripts.Game.States;
using Assets.Scripts.Game.Ui;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    public class ProcedureMapGenerator : MonoBehaviour
    {
        /// <summary>
        /// _generationZone is the side length of the square zone. Awake derives _zoneHalf and
        /// _zonePart (one fifth) from it once, so changing it during play does not change them.
        /// </summary>
        [Header("Settings:")] [Range(0, 100)] [SerializeField]
        private float _generationZone;
        [Range(0, 60)] [SerializeField] private float _fuelCometSpeed;

        [Space]
        [Header("Radius settings:")]
        [Range(0, 5)] public float StartRadius;
        [Range(0, 5)] public float EndRadius;
        [Range(0, 2)] public float PerStep;

        [Space]
        [Header("Prefabs:")] [SerializeField] 
        private GenerateObject _shootingObstacle;
        [SerializeField] private GenerateObject _cometObstacle;
        [SerializeField] private GenerateObject _coin;
        [SerializeField] private GenerateObject _playerStartZone;
        [SerializeField] private GenerateObject _fuelingPoint;
        [SerializeField] private Explosion _explosion;
        [SerializeField] private Explosion _bulletExplosion;
        [SerializeField] private GenerateObject _asteroid;

        [Space] [Header("Others:")] [SerializeField] private Transform _enviroment;
        [SerializeField] private DestinationFinder _destinationFinder;

        public static ProcedureMapGenerator Instance { get; set; }
        private Transform Character => GameController.Instance.Character.Transform;

        /// <summary>
        /// The fuel point being steered to. It stays out of _mapObjects until NextPoint replaces
        /// it, so the culling loop in ReGenerate never pushes it while it is the target.
        /// </summary>
        private GenerateObject _currentFuelingPoint;
        private Transform _obstaclesContainer;
        private Transform _dynamicObstaclesContainer;
        /// <summary>
        /// Reused scratch vector. Only x and y are written, so z keeps whatever Awake set.
        /// </summary>
        private Vector3 _instantinatePoint;
        /// <summary>
        /// Zone center. It moves in steps of _zonePart, so it trails the character by up to one
        /// part on each axis.
        /// </summary>
        private Vector3 _generatePoint;
        private float _zoneHalf;
        private float _zonePart;
        /// <summary>
        /// Counts the fuel points placed. Reset sets it to -1 so that the NextPoint inside
        /// StartGame brings it to 0.
        /// </summary>
        private int _nextPointsCount;

        private readonly List<GenerateObject> _mapObjects = new List<GenerateObject>(100);
        private readonly List<PoolObject> _dynamicObjects = new List<PoolObject>(20);
        /// <summary>
        /// Holds only the objects a placement pass must avoid. It is filled before a pass and
        /// cleared at the end of ReGenerate.
        /// </summary>
        private readonly List<GenerateObject> _filteredMapObjects = new List<GenerateObject>(25);
        private ObstacleWaiters _obstacleWaiters;
        private bool _isActive;
        /// <summary>
        /// Stops Update from starting a second ReGenerate while one is still spreading over frames.
        /// </summary>
        private bool _regenerateLock;
        private ReGaneratePlace _reGeneratePlace;
        /// <summary>
        /// Number of placement tries allowed before a regeneration pass yields a frame.
        /// _createIterations is shared by every nested waiter within one pass.
        /// </summary>
        private const int IterationsPerFrame = 45;
        private int _createIterations;
        private GameStateManager _gameStateManager;

        /// <summary>
        /// Editor drawing. Green is the full zone around the character, cyan is half of it, red is
        /// a one-part box at the zone center, and the black line marks the filter bound used when
        /// regenerating upward.
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.green;
            var center = GameController.Instance != null ? Character.position : Vector3.zero;
            Gizmos.DrawWireCube(center, Vector3.one * _generationZone);

            Gizmos.color = Color.cyan;
            Gizmos.DrawWireCube(center, Vector3.one * (_generationZone / 2));

            Gizmos.color = Color.cyan;
            Gizmos.DrawWireSphere(Vector3.one * -(_generationZone / 2), 1);

            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(_generatePoint, Vector3.one * (_generationZone / 5));

            Gizmos.color = Color.black;

            var from = _generatePoint;
            from.y += (_zoneHalf - (_zonePart * 1.5f));

            var fromLT = from;
            fromLT.x -= _zoneHalf;

            var toLT = from;
            toLT.x += _zoneHalf;

            Gizmos.DrawLine(fromLT, toLT);
        }

        private void Awake()
        {
            Instance = this;
            // These static subscriptions are undone in OnDestroy. Filling up places the next fuel
            // point, and picking a star returns that object to the pool.
            CharacterCollider.OnFillUp += NextPoint;
            CharacterCollider.OnPickStar += RemoveStaticObject;
            _obstacleWaiters = new ObstacleWaiters();
            _obstaclesContainer = new GameObject("ObstacleContainer").transform;
            _obstaclesContainer.SetParent(_enviroment);
            _dynamicObstaclesContainer = new GameObject("DynamicObstacleContainer").transform;
            _dynamicObstaclesContainer.SetParent(_enviroment);
            _instantinatePoint = VectorUtility.Zero;
            // With a zone of 100, _zoneHalf is 50 and _zonePart is 20.
            _zoneHalf = _generationZone / 2f;
            _zonePart = _generationZone / 5f;
            // Reads GameController.Instance, so that singleton must already exist when this object
            // wakes.
            _gameStateManager = GameController.Instance.GameStateManager;
            print(_zonePart);
        }

        private void Update()
        {
            var state = _gameStateManager.CurrentState.GetName();
            // Regeneration runs only when no pass is running, after StartGame, and in the Game,
            // Menu or FuelOff states.
            if (_regenerateLock || !_isActive || (state != State.Game && state != State.Menu && state != State.FuelOff)) return;
            
            // Only one direction is handled per frame. Each branch returns after starting a pass,
            // and the lock holds off the others until the pass finishes.
            if (Character.position.y - _zonePart > _generatePoint.y) //top
            {
                _reGeneratePlace = ReGaneratePlace.Top;
                _generatePoint.y += _zonePart;

                // Example with a zone of 100 (half 50, part 20): a center y of 0 and a character
                // at y 21 move the center to 20. Objects below y -30 are pushed, objects from y 40
                // up become candidates, and the new strip runs from y 50 to 70.
                var removeBound = _generatePoint.y - _zoneHalf;
                var filterBound = _generatePoint.y + _zoneHalf - (_zonePart * 1.5f);

                StartCoroutine(ReGenerate(removeBound, filterBound, i => _mapObjects[i].Y, (v1, v2) => v1 < v2));
                return;
            }

            // The bottom, right and left branches mirror the top one, flipping the comparison so
            // that objects beyond the trailing edge are removed.
            if (Character.position.y + _zonePart < _generatePoint.y) //botttom
            {
                _reGeneratePlace = ReGaneratePlace.Bottom;
                _generatePoint.y -= _zonePart;

                var removeBound = _generatePoint.y + _zoneHalf;
                var filterBound = _generatePoint.y - _zoneHalf + (_zonePart * 1.5f);
                StartCoroutine(ReGenerate(removeBound, filterBound, i => _mapObjects[i].Y, (v1, v2) => v1 > v2));
                return;
            }

            if (Character.position.x - _zonePart > _generatePoint.x) //right
            {
                _reGeneratePlace = ReGaneratePlace.Right;
                _generatePoint.x += _zonePart;

                var removeBound = _generatePoint.x - _zoneHalf;
                var filterBound = _generatePoint.x + _zoneHalf - (_zonePart * 1.5f);

                StartCoroutine(ReGenerate(removeBound, filterBound, i => _mapObjects[i].X, (v1, v2) => v1 < v2));
                return;
            }

            if (Character.position.x + _zonePart < _generatePoint.x) //left
            {
                _reGeneratePlace = ReGaneratePlace.Left;
                _generatePoint.x -= _zonePart;

                var removeBound = _generatePoint.x + _zoneHalf;
                var filterBound = _generatePoint.x - _zoneHalf + (_zonePart * 1.5f);

                StartCoroutine(ReGenerate(removeBound, filterBound, i => _mapObjects[i].X, (v1, v2) => v1 > v2));
            }
        }

        /// <summary>
        /// One regeneration pass, spread over frames by the nested waiters. The two delegates pick
        /// the axis and the direction, so the same loop serves all four sides.
        /// </summary>
        private IEnumerator ReGenerate(float removeBound, float filterBound, System.Func<int, float> getMapObjectValue, System.Func<float, float, bool> condition)
        {
            _regenerateLock = true;

            // The current fuel point is not in _mapObjects, so it is added here to keep new
            // objects from landing on it.
            if (_currentFuelingPoint != null)
                _filteredMapObjects.Add(_currentFuelingPoint);

            // Walks backwards so that RemoveAt does not shift unvisited items. Objects past
            // removeBound return to the pool, objects short of filterBound are ignored, and the
            // rest become collision candidates.
            for (int i = _mapObjects.Count - 1; i >= 0; i--)
            {
                if (condition(getMapObjectValue(i), removeBound))
                {
                    _mapObjects[i].Push();
                    _mapObjects.RemoveAt(i);
                    continue;
                }

                if (condition(getMapObjectValue(i), filterBound)) continue;

                _filteredMapObjects.Add(_mapObjects[i]);
            }

            // Counts a shooting obstacle that took an asteroid's slot, which lowers the asteroid
            // count below.
            int decrementCounter = 0;

            // Shooting obstacles unlock once enough fuel points are reached. After a spawn, the
            // waiter skips the next two passes before the chance roll resumes.
            if (_shootingObstacle.StepAwaible <= _nextPointsCount)
            {
                if (_obstacleWaiters.ShootingObstacle == 0)
                {
                    if (CheckForGenerate(_shootingObstacle))
                    {
                        yield return GenerateMapObjectsWaiter(_shootingObstacle, 1);
                        decrementCounter++;
                        _obstacleWaiters.ShootingObstacle = 2;    
                    }
                }
                else
                {
                    _obstacleWaiters.ShootingObstacle--;
                }
            }

            // Comets unlock and wait the same way.
            if (_cometObstacle.StepAwaible <= _nextPointsCount)
            {
                // Unlike the shooting obstacle, a comet adds to the asteroid count instead of
                // replacing one.
                if (_obstacleWaiters.MeteorObstacle == 0)
                {
                    if (CheckForGenerate(_cometObstacle))
                    {
                        yield return GenerateMapObjectsWaiter(_cometObstacle, 1);
                        _obstacleWaiters.MeteorObstacle = 2;
                    }
                }
                else
                {
                    _obstacleWaiters.MeteorObstacle--;
                }
            }

            // Asteroids and coins go last so that they avoid the obstacles placed above. Their
            // count grows with progress through GetObstacleCount.
            yield return GenerateMapObjectsWaiter(_asteroid, GetObstacleCount() - decrementCounter);
            yield return GenerateMapObjectsWaiter(_coin, _coin.StepCount);

            // Clearing the candidates and the shared try counter here readies the next pass.
            _filteredMapObjects.Clear();
            _regenerateLock = false;
            _createIterations = 0;
        }

        /// <summary>
        /// Fills the whole zone around the character at once, without yielding. With
        /// _reGeneratePlace at None after Reset, both axes span the full zone.
        /// </summary>
        public void StartGame()
        {
            _generatePoint = Character.position;
            // The start zone serves only as a blocker so nothing spawns on the character. It goes
            // back to the pool once placement is done.
            var playerStartZone = (GenerateObject) PoolManager.Instance.Pop(_playerStartZone);
            playerStartZone.TuneTransform(Character.position, Quaternion.identity, _obstaclesContainer);

            _filteredMapObjects.Add(playerStartZone);
            
            if (_currentFuelingPoint != null)
                _filteredMapObjects.Add(_currentFuelingPoint);

            GenerateMapObjects(_asteroid, _asteroid.StartCount);
            // Places the first fuel point, and after a Reset brings _nextPointsCount to 0.
            NextPoint();
            GenerateMapObjects(_coin, _coin.StartCount);
            playerStartZone.Push();

            _isActive = true;
            _regenerateLock = false;
        }
        
        /// <summary>
        /// Synchronous placement. For each requested object it tries up to 50 random spots in the
        /// GetRandomPositions rectangle and keeps the first that overlaps no candidate. If all 50
        /// fail, the object is skipped, so fewer than count may appear. Each placed object becomes
        /// a candidate for the next.
        /// </summary>
        private void GenerateMapObjects(GenerateObject prefab, int count)
        {
            var additionalRadius = prefab.HasAdditionalRadius ? GetAdditionalRadius() : 0;
            var randomPositions = GetRandomPositions(prefab);
            for (int i = 0; i < count; i++)
            {
                for (int j = 0; j < 50; j++)
                {
                    var x = Random.Range(randomPositions.StartX, randomPositions.EndX);
                    var y = Random.Range(randomPositions.StartY, randomPositions.EndY);

                    bool intersect = false;
                    for (int k = 0; k < _filteredMapObjects.Count; k++)
                    {
                        intersect = _filteredMapObjects[k].IntersectCircle(x, y, prefab.Size, additionalRadius);

                        if (intersect)
                            break;
                    }

                    if (!intersect)
                    {
                        var obj = CreateObject(x, y, prefab.NeedRotate, prefab, additionalRadius);
                        
                        _mapObjects.Add(obj);
                        _filteredMapObjects.Add(obj);
                        
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Picks the spawn rectangle. On the axis being regenerated, it is the one-part strip at
        /// the leading edge, inset by half the prefab size. On the other axis, or on both after
        /// Reset, it is the whole zone inset by the full size. Example: zone 100, center x 0 and
        /// size 2 give x from -48 to 48.
        /// </summary>
        private RandomPositions GetRandomPositions(GenerateObject prefab)
        {
            var randomPosition = new RandomPositions();
            
            if (_reGeneratePlace == ReGaneratePlace.Right)
            {
                    randomPosition.StartX = (_zoneHalf + _generatePoint.x) + prefab.Size / 2 - _zonePart;
                    randomPosition.EndX = (_zoneHalf + _generatePoint.x) - prefab.Size / 2;
            }
            else if (_reGeneratePlace == ReGaneratePlace.Left)
            {
                    // Left and Bottom take the strip next to the lower edge of the zone.
                    randomPosition.StartX = -(_zoneHalf - _generatePoint.x) - prefab.Size / 2 + _zonePart ;
                    randomPosition.EndX = -(_zoneHalf - _generatePoint.x) + prefab.Size / 2;
            }
            else
            {
                    randomPosition.StartX = -(_zoneHalf - _generatePoint.x) + prefab.Size;
                    randomPosition.EndX = (_zoneHalf + _generatePoint.x) - prefab.Size;
            }

            if (_reGeneratePlace == ReGaneratePlace.Top)
            {
                    randomPosition.StartY = (_zoneHalf + _generatePoint.y) + prefab.Size / 2 - _zonePart ;
                    randomPosition.EndY = (_zoneHalf + _generatePoint.y) - prefab.Size / 2;
            }
            else if (_reGeneratePlace == ReGaneratePlace.Bottom)
            {
                    randomPosition.StartY = -(_zoneHalf - _generatePoint.y) - prefab.Size / 2 + _zonePart ;
                    randomPosition.EndY = -(_zoneHalf - _generatePoint.y) + prefab.Size / 2;
            }
            else
            {
                    randomPosition.StartY = -(_zoneHalf - _generatePoint.y) + prefab.Size;
                    randomPosition.EndY = (_zoneHalf + _generatePoint.y) - prefab.Size;
            }
            
            return randomPosition;
        }

        /// <summary>
        /// Same placement as GenerateMapObjects, but every try counts toward IterationsPerFrame,
        /// and a frame is yielded after 45 tries so a long pass spreads over frames.
        /// </summary>
        private IEnumerator GenerateMapObjectsWaiter(GenerateObject prefab, int count)
        {
            var additionalRadius = prefab.HasAdditionalRadius ? GetAdditionalRadius() : 0;
            var randomPositions = GetRandomPositions(prefab);
            var counc = 0;
            for (int i = 0; i < count; i++)
            {
                for (int j = 0; j < 50; j++)
                {
                    _createIterations++;
                    if (_createIterations > IterationsPerFrame)
                    {
                        _createIterations = 0;
                        yield return null;
                    }

                    var x = Random.Range(randomPositions.StartX, randomPositions.EndX);
                    var y = Random.Range(randomPositions.StartY, randomPositions.EndY);

                    bool intersect = false;
                    for (int k = 0; k < _filteredMapObjects.Count; k++)
                    {
                        intersect = _filteredMapObjects[k].IntersectCircle(x, y, prefab.Size, additionalRadius);

                        if (intersect)
                            break;
                    }

                    if (!intersect)
                    {
                        counc++;
                        var obj = CreateObject(x, y, prefab.NeedRotate, prefab, additionalRadius);
                        
                        _mapObjects.Add(obj);
                        _filteredMapObjects.Add(obj);
                        
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Shrinks linearly with fuel points reached and is clamped between EndRadius and
        /// StartRadius. Example: StartRadius 3, PerStep 0.5 and EndRadius 1 give 2 at count 2, and
        /// 1 from count 4 on.
        /// </summary>
        private float GetAdditionalRadius()
        {
            var postPointsCount = (StartRadius - (_nextPointsCount  * PerStep));
            var value =  Mathf.Clamp(postPointsCount, EndRadius, StartRadius);
            return value;
        }

        /// <summary>
        /// Asteroid count per pass is StepCount plus one for every three fuel points, capped at
        /// four extra. Example: count 7 adds 2, and count 15 adds 4. Integer division makes the -1
        /// after Reset add 0.
        /// </summary>
        private int GetObstacleCount()
        {
            var diff = _nextPointsCount / 3;

            if (diff > 4)
            {
                diff = 4;
            }

           return  _asteroid.StepCount + diff;
        }
        
        private bool CheckForGenerate(GenerateObject prefab)
        {
            // The int overload of Random.Range excludes 100, so the roll is 0 to 99 and a Chance
            // of 30 passes on 30 of the 100 values.
            var rnd = Random.Range(0, 100);
            return rnd < prefab.Chance;
        }

        private GenerateObject CreateObject(float x, float y, bool needRotate, GenerateObject prefab, float addRadius)
        {
            _instantinatePoint.x = x;
            _instantinatePoint.y = y;

            // The int Random.Range gives whole degrees from 0 to 359 about the z axis.
            var rotation = needRotate ? Quaternion.Euler(0f, 0f, Random.Range(0, 360)) : Quaternion.identity;

            var comet = (GenerateObject) PoolManager.Instance.Pop(prefab);
            // Set before TuneTransform so the object carries the radius chosen for this pass.
            comet.AdditionalRadius = addRadius;
            comet.TuneTransform(_instantinatePoint, rotation, _obstaclesContainer);
            // Comets, tagged Meteor, are launched from their spawn point each time they leave the
            // pool.
            if (comet.CompareTag("Meteor"))
            {
                comet.GetComponent<Comet>().Launch(_instantinatePoint);
            }

            return comet;
        }

        /// <summary>
        /// Tracked in _dynamicObjects so that Reset returns it to the pool.
        /// </summary>
        public void CreateDynamicObject(PoolObject prefab, Vector3 position, Quaternion rotation)
        {
            var explosion = PoolManager.Instance.Pop(prefab);
            _dynamicObjects.Add(explosion);
            explosion.TuneTransform(position, rotation, _dynamicObstaclesContainer);
        }

        /// <summary>
        /// Picks a point 65 units from the character. x is an integer from 0 to 64 with a random
        /// sign, and y completes the circle with its own random sign. Example: x 33 gives y =
        /// sqrt(4225 - 1089) = 56.
        /// </summary>
        public void NextPoint()
        {
            _nextPointsCount++;

            var radiusMin = 65;

            var value1 = Random.Range(0, 2) == 0;
            var x = Random.Range(0, radiusMin);
            x = value1 ? -x : x;

            value1 = Random.Range(0, 2) == 0;
            var y = Mathf.Sqrt(Mathf.Pow(radiusMin, 2) - Mathf.Pow(x, 2));
            y = value1 ? -y : y;

            _instantinatePoint.x = x + Character.position.x;
            _instantinatePoint.y = y + Character.position.y;

            var rotation = Quaternion.identity;

            // The previous fuel point joins _mapObjects, so later passes can cull it like any
            // other object.
            if (_currentFuelingPoint != null)
            {
                _mapObjects.Add(_currentFuelingPoint);
            }

            _currentFuelingPoint = (GenerateObject) PoolManager.Instance.Pop(_fuelingPoint);
            // Parented to the environment rather than the obstacle container, then handed to the
            // destination finder as the new target.
            _currentFuelingPoint.TuneTransform(_instantinatePoint, rotation, _enviroment);

            _destinationFinder.SetFuelPoint(_currentFuelingPoint.GetComponent<FinishPlanet>());
        }

        /// <summary>
        /// Both explosion methods pop, place and detonate a pooled explosion, then track it so
        /// Reset returns it.
        /// </summary>
        public void BlowUp(Vector3 position)
        {
            var explosion = (Explosion) PoolManager.Instance.Pop(_explosion);
            explosion.TuneTransform(position, Quaternion.identity, _dynamicObstaclesContainer);
            explosion.BlowUp();
            _dynamicObjects.Add(explosion);
        }

        public void BulletBlowUp(Vector3 position)
        {
            var explosion = (Explosion) PoolManager.Instance.Pop(_bulletExplosion);
            explosion.TuneTransform(position, Quaternion.identity, _dynamicObstaclesContainer);
            explosion.BlowUp();
            _dynamicObjects.Add(explosion);
        }

        /// <summary>
        /// Also the handler for picking a star. Removing the object from the list keeps ReGenerate
        /// and Reset from pushing it a second time.
        /// </summary>
        public void RemoveStaticObject(GenerateObject generateObject)
        {
            _mapObjects.Remove(generateObject);
            generateObject.Push();
        }

        /// <summary>
        /// Returns a tracked dynamic object to the pool and stops tracking it.
        /// </summary>
        public void RemoveActionableObstacle(PoolObject poolObject)
        {
            _dynamicObjects.Remove(poolObject);
            poolObject.Push();
        }

        /// <summary>
        /// Removes comets that are out of view and fades the visible ones. The index steps back
        /// after a removal because the list shifts down.
        /// </summary>
        public void HideComets()
        {
            for (int i = 0; i < _mapObjects.Count; i++)
            {
                var mapObject = _mapObjects[i];
                
                if (mapObject.CompareTag("Meteor"))
                {
                    var comet = mapObject.GetComponent<Comet>();
                    if (!comet.IsVisible())
                    {
                        RemoveStaticObject(mapObject);
                        i--;
                    }
                    else
                    {
                        comet.HideOpacity();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the fuel point and all map and dynamic objects to the pool and clears the lists.
        /// _isActive stays false until StartGame.
        /// </summary>
        public void Reset()
        {
            // A regeneration still running would go on filling the cleared map.
            StopAllCoroutines();
            _regenerateLock = false;
            _isActive = false;
            _reGeneratePlace = ReGaneratePlace.None;
            _nextPointsCount = -1;
            _obstacleWaiters.Reset();

            if (_currentFuelingPoint != null)
            {
                _currentFuelingPoint.Push();
                _currentFuelingPoint = null;
            }

            for (var i = 0; i < _mapObjects.Count; i++)
            {
                _mapObjects[i].Push();
            }

            _mapObjects.Clear();

            for (int i = 0; i < _dynamicObjects.Count; i++)
            {
                _dynamicObjects[i].Push();
            }

            _dynamicObjects.Clear();
        }

        /// <summary>
        /// Unsubscribes from the static events so they stop calling into a destroyed generator.
        /// </summary>
        private void OnDestroy()
        {
            CharacterCollider.OnFillUp -= NextPoint;
            CharacterCollider.OnPickStar -= RemoveStaticObject;
        }
    }
}
