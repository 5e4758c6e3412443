/*
 * Pre-creates inactive cubes and portals as children and hands them out through FIFO queues.
 * Initialize must run before any Get call, and later calls do nothing. Get dequeues and activates
 * an object, and Return enqueues and deactivates it. Flush destroys the manager's GameObject and
 * with it every pooled child.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolManager : SingletonBehavior<PoolManager>
{
    [SerializeField]
    private Cube _cubePrefab;
    [SerializeField]
    private Portal _portalPrefab;

    [SerializeField]
    private int _cubePoolSize = 10;

    [SerializeField]
    private int _portalPoolSize = 6;

    private bool _initialized;
    private Queue<Cube> _cubesPoolQueue;
    private Queue<Portal> _portalsPoolQueue;

    public void Initialize()
    {
        // Repeated rounds call Initialize again, and this guard keeps them from adding duplicate
        // objects.
        if (_initialized)
        {
            return;
        }

        _cubesPoolQueue = new Queue<Cube>();

        for (int i = 0; i < _cubePoolSize; i++)
        {
            Cube cube = Instantiate(_cubePrefab);
            cube.transform.parent = transform;
            cube.gameObject.SetActive(false);
            _cubesPoolQueue.Enqueue(cube);
        }

        _portalsPoolQueue = new Queue<Portal>();

        for (int i = 0; i < _portalPoolSize; i++)
        {
            Portal portal = Instantiate(_portalPrefab);
            portal.transform.parent = transform;
            portal.gameObject.SetActive(false);
            _portalsPoolQueue.Enqueue(portal);
        }

        _initialized = true;
    }

    public Cube GetCubeFromPool()
    {
        // Dequeue on an empty queue throws, so the pool size caps how many cubes can be out at
        // once.
        Cube cube = _cubesPoolQueue.Dequeue();
        cube.gameObject.SetActive(true);
        return cube;
    }

    public void ReturnCubeToPool(Cube cube)
    {
        // A returned cube goes to the back of the queue, so the cube returned longest ago is
        // handed out next.
        _cubesPoolQueue.Enqueue(cube);
        cube.gameObject.SetActive(false);
    }

    public Portal GetPortalFromPool()
    {
        Portal portal = _portalsPoolQueue.Dequeue();
        portal.gameObject.SetActive(true);
        return portal;
    }

    public void ReturnPortalToPool(Portal portal)
    {
        _portalsPoolQueue.Enqueue(portal);
        portal.gameObject.SetActive(false);
    }

    public void Flush()
    {
        Destroy(gameObject);
    }
}
