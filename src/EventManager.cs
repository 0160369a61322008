/*
 * Keeps a list of listeners for each client event type and calls each listener's
 * OnClientEventHandler when that type is dispatched. Registration adds a listener only once per
 * type, and dispatch passes the type and any extra arguments on unchanged.
 */
using System.Collections.Generic;
using WeldaTra.BuzzThree;
using UnityEngine;

public class EventManager : GlobalObject<EventManager>
{
    private Dictionary<ClientEventType, List<IClientEventListener>> _clientEventListener = new Dictionary<ClientEventType, List<IClientEventListener>>();    //监听器列表

    public void RegisterClientEventListener(ClientEventType type, IClientEventListener listener)
	{
        if (_clientEventListener.ContainsKey(type))
		{
            // Listeners are compared by reference, so registering the same object twice for one
            // type only logs a message and keeps a single entry.
            bool isRepeat = false;
            for (int i = 0; i < _clientEventListener[type].Count; i++)
			{
                if (_clientEventListener[type][i] == listener)
				{
                    isRepeat = true;
                    break;
				}
			}

            if (!isRepeat)
			{
                _clientEventListener[type].Add(listener);
			}
			else
			{
				Debug.Log(string.Format("The listener({0}) has been registered for Client Event({1}).", listener, type));
			}
		}
        else
		{
            _clientEventListener.Add(type, new List<IClientEventListener>() { listener });
        }
	}

    public void UnRegisterClientEventListener(ClientEventType type, IClientEventListener listener)
	{
        if (_clientEventListener.ContainsKey(type))
		{
            for (int i = 0; i < _clientEventListener[type].Count; i++)
			{
                if (_clientEventListener[type][i] == listener)
				{
                    // Only the first match is removed, and because registration refuses duplicates
                    // there is at most one. An emptied list stays in the dictionary, so later
                    // dispatches simply find no listeners.
                    _clientEventListener[type].RemoveAt(i);
                    break;
				}
			}
		}
	}

    public void DispatchClientEvent(ClientEventType type, params object[] param)
	{
        if (_clientEventListener.ContainsKey(type) && _clientEventListener[type] != null)
		{
            // Walking backward lets a handler unregister itself during dispatch without the next
            // listener being skipped, so listeners run in reverse registration order.
            for (int i = _clientEventListener[type].Count - 1; i >= 0; i--)
            {
                _clientEventListener[type][i].OnClientEventHandler(type, param);
            }
        }

	}
}
