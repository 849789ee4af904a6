/*
 * Applies scripted trigger events to cars. Each event has a type string that picks a handler and a
 * code string of semicolon-separated key=value pairs, which ParseSourceCode turns into a
 * dictionary. Most AI-car handlers first pass the values through ConditionsValid, which tests the
 * car's current, next, previous or upcoming edge. They then change the car's speed, lights,
 * physics mode, position or its registration on edges. Edge ids are resolved through the graph of
 * the assigned Simulator, and the events run in the order they are stored on SourceTrigger.
 */
using Game.Traffic;
using UnityEngine;
using System.Collections.Generic;
using Game.TrafficSimulator;

namespace Game.TrafficSimulator
{
public class Trigger : MonoBehaviour 
{
    /// <summary>
    /// Holds the events to run; this field and simulator are set from outside through the
    /// properties below and must be assigned before ApplyToCar is used.
    /// </summary>
    private Game.Traffic.Trigger sourceTrigger;
    private Simulator simulator;
    
    /// <summary>
    /// Runs every event of the source trigger on an AI car, in list order; when there is no source
    /// trigger it only logs a warning.
    /// </summary>
    public void ApplyToCar(AICar aiCar)
    {
    	if(sourceTrigger == null)
    	{
    		Debug.LogWarning("Source trigger not found on Trigger component.");
    		return;
    	}
    	
    	for(int i = 0; i < sourceTrigger.Events.Count; i++)
    	{
            ApplyTriggerEventToCar(sourceTrigger.Events[i], aiCar);
    	}
    }

    /// <summary>
    /// Works like the AI-car overload, but the player-car dispatch handles only ExecuteScript,
    /// DangerousOvertaking and NoWinker.
    /// </summary>
    public void ApplyToCar(PlayerCar playerCar)
    {
        if (sourceTrigger == null)
        {
            Debug.LogWarning("Source trigger not found on Trigger component.");
            return;
        }

        for (int i = 0; i < sourceTrigger.Events.Count; i++)
        {
            ApplyTriggerEventToCar(sourceTrigger.Events[i], playerCar);
        }
    }

	public Simulator Simulator
	{
		get => simulator;
		set => simulator = value;
	}

	public Game.Traffic.Trigger SourceTrigger
	{
		get => sourceTrigger;
		set => sourceTrigger = value;
	}

    void ApplyTriggerEventToCar(TriggerEvent triggerEvent, AICar aiCar)
    {
        // Type names must match exactly; an unknown type matches no case and that event is
        // ignored.
        switch (triggerEvent.Type) 
        {
           	case "ExecuteScript":
        		ApplyExecuteScript(aiCar, triggerEvent.Code);
        		break;

			case "SetCarSpeedLimit":
    			ApplySetCarSpeedLimit(aiCar, triggerEvent.Code);
    			break;

			case "DestroyCar":
    			ApplyDestroyCar(aiCar, triggerEvent.Code);
    			break;

			case "CrashCar":
    			ApplyCrashCar(aiCar, triggerEvent.Code);
    			break;

			case "AddEdgeBlocker":
    			ApplyAddEdgeBlocker(aiCar, triggerEvent.Code);
    			break;

			case "RemoveEdgeBlocker":
    			ApplyRemoveEdgeBlocker(aiCar, triggerEvent.Code);
    			break;

			case "AddEdgeArrivingCar":
    			ApplyAddEdgeArrivingCar(aiCar, triggerEvent.Code);
    			break;

			case "RemoveEdgeArrivingCar":
    			ApplyRemoveEdgeArrivingCar(aiCar, triggerEvent.Code);
    			break;

            // indicators
            case "ActivateLeftIndicators":
                ApplyActivateLeftIndicators(aiCar, triggerEvent.Code);
                break;

            case "ActivateRightIndicators":
                ApplyActivateRightIndicators(aiCar, triggerEvent.Code);
                break;

            case "DeactivateIndicators":
                ApplyDeactivateIndicators(aiCar, triggerEvent.Code);
                break;

			// movement
            case "SetCarKinematic":
                ApplySetCarKinematic(aiCar, triggerEvent.Code);
                break;

            case "SetCarDynamic":
                ApplySetCarDynamic(aiCar, triggerEvent.Code);
                break;

            case "DivertCar":
                ApplyDivertCar(aiCar, triggerEvent.Code);
                break;

            case "DriveToOpposite":
                ApplyDriveToOpposite(aiCar, triggerEvent.Code);
                break;

			case "WarpCar":
                ApplyWarpCar(aiCar, triggerEvent.Code);
                break;
        }
    }

    void ApplyTriggerEventToCar(TriggerEvent triggerEvent, PlayerCar playerCar)
    {
        switch (triggerEvent.Type)
        {
            case "ExecuteScript":
                ApplyExecuteScript(playerCar, triggerEvent.Code);
                break;

            case "DangerousOvertaking":
                ApplyDangerousOvertaking(playerCar, triggerEvent.Code);
                break;

            case "NoWinker":
                ApplyNoWinker(playerCar, triggerEvent.Code);
                break;
        }
    }

	/// <summary>
	/// Requires both EdgeId and EdgeDistance, and does nothing if either is missing. The distance
	/// is parsed with the invariant culture, so it must use a dot, as in EdgeDistance=12.5.
	/// </summary>
	void ApplyWarpCar(AICar aiCar, string eventCode)
	{
		Dictionary<string, string> values = ParseSourceCode(eventCode);

		if (values.ContainsKey("EdgeId") && values.ContainsKey("EdgeDistance"))
		{
            int edgeId = int.Parse(values["EdgeId"]);
			float edgeDistance = float.Parse(values["EdgeDistance"], System.Globalization.CultureInfo.InvariantCulture);

			// The car is placed on the edge with this id, at the given distance along it.
			Game.Traffic.Edge edge = simulator.TrafficModel.Graph.GetEdgeById(edgeId);
			aiCar.WarpTo(edge, edgeDistance);
		}
	}

	void ApplyDangerousOvertaking(PlayerCar playerCar, string eventCode)
	{
		Dictionary<string, string> values = ParseSourceCode(eventCode);

		if (values.ContainsKey("EdgeId") && values.ContainsKey("EdgeDistance"))
		{
            int edgeId = int.Parse(values["EdgeId"]);
			float edgeDistance = float.Parse(values["EdgeDistance"], System.Globalization.CultureInfo.InvariantCulture);

			Game.Traffic.Edge edge = simulator.TrafficModel.Graph.GetEdgeById(edgeId);
            
            // The event has an effect only when the player car carries a
            // DangerousSituationsGenerator; the edge is looked up before this check.
            DangerousSituationsGenerator generator = playerCar.GetComponent<DangerousSituationsGenerator>();
			if (generator != null)
			{
                generator.TriggerDangerousOvertaking(edge, edgeDistance);
			}
		}
	}

    void ApplyNoWinker(PlayerCar playerCar, string eventCode)
    {
        Dictionary<string, string> values = ParseSourceCode(eventCode);

        // Only EdgeId is needed here, and no distance is read.
        if (values.ContainsKey("EdgeId"))
        {
            int edgeId = int.Parse(values["EdgeId"]);
            Game.Traffic.Edge edge = simulator.TrafficModel.Graph.GetEdgeById(edgeId);

            DangerousSituationsGenerator generator = playerCar.GetComponent<DangerousSituationsGenerator>();
            if (generator != null)
            {
                generator.TriggerNoWinker(edge);
            }
        }
    }

	/// <summary>
	/// Finds the target object by name and calls the named method on it through SendMessage,
	/// passing the car and every parsed value in ExecuteScriptOptions. Edge conditions are not
	/// checked, and a missing target or receiver is skipped silently.
	/// </summary>
	void ApplyExecuteScript(AICar aiCar, string eventCode)
	{
		Dictionary<string, string> values = ParseSourceCode(eventCode);

		if (values.ContainsKey("Target") && values.ContainsKey("Method"))
		{
            GameObject gameObject = GameObject.Find(values["Target"]);
            if (gameObject != null)
            {
                ExecuteScriptOptions options = new ExecuteScriptOptions(aiCar, values);
                gameObject.SendMessage(values["Method"], options, SendMessageOptions.DontRequireReceiver);
            }
		}
	}

	void ApplyExecuteScript(PlayerCar playerCar, string eventCode)
    {
        Dictionary<string, string> values = ParseSourceCode(eventCode);

        if (values.ContainsKey("Target") && values.ContainsKey("Method"))
        {
            GameObject gameObject = GameObject.Find(values["Target"]);
            if (gameObject != null)
            {
                ExecuteScriptOptions options = new ExecuteScriptOptions(playerCar, values);
                gameObject.SendMessage(values["Method"], options, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

	void ApplySetCarSpeedLimit(AICar aiCar, string eventCode)
	{
		Dictionary<string, string> values = ParseSourceCode(eventCode);

		if (!ConditionsValid(values, aiCar)) { return; }

		if (values.ContainsKey("MaxSpeed"))
		{
			// MaxSpeed is given in km/h and is multiplied by AICarMovement.KmhToMs before it is
			// stored on the car's movement.
			aiCar.carMovement.maxSpeed =  float.Parse(values["MaxSpeed"], System.Globalization.CultureInfo.InvariantCulture) * AICarMovement.KmhToMs;
		}
	}

	void ApplyDestroyCar(AICar aiCar, string eventCode)
	{
		Dictionary<string, string> values = ParseSourceCode(eventCode);

		if (!ConditionsValid(values, aiCar)) { return; }

		aiCar.RemoveSelf();
	}


	void ApplyCrashCar(AICar aiCar, string eventCode)
	{
		Dictionary<string, string> values = ParseSourceCode(eventCode);
		
		if (!ConditionsValid(values, aiCar)) { return; }

		aiCar.Crash();
	}

	void ApplySetCarKinematic(AICar aiCar, string eventCode)
	{
		Dictionary<string, string> values = ParseSourceCode(eventCode);
		
		if (!ConditionsValid(values, aiCar)) { return; }

		aiCar.Kinematic = true;
	}

	void ApplySetCarDynamic(AICar aiCar, string eventCode)
	{
		Dictionary<string, string> values = ParseSourceCode(eventCode);
		
		if (!ConditionsValid(values, aiCar)) { return; }

		aiCar.Kinematic = false;
	}

	/// <summary>
	/// IfPathEdgeId, when present and not -1, decides the result alone: true if it is the current
	/// edge or lies ahead, and the other conditions are not checked. Otherwise IfCurrentEdgeId,
	/// IfNextEdgeId and IfPrevEdgeId must all match, and a value of -1 or a missing key turns that
	/// test off. An event with no conditions passes. For example, IfCurrentEdgeId=4;IfNextEdgeId=-1
	/// passes whenever the current edge has id 4.
	/// </summary>
	bool ConditionsValid(Dictionary<string, string> values, AICar aiCar)
	{
		if (values.ContainsKey("IfPathEdgeId"))
		{
            int searchedEdgeId = int.Parse(values["IfPathEdgeId"]);
            if (searchedEdgeId != -1)
            {
                Game.Traffic.Edge currentEdge = aiCar.AICarProxy.Edge;
                if (currentEdge != null && currentEdge.Id == searchedEdgeId)
                {
                    return true;
                }

				return aiCar.AICarProxy.IsEdgeAhead(searchedEdgeId);
            }
		}

        if (values.ContainsKey("IfCurrentEdgeId"))
        {
			int edgeId = int.Parse(values["IfCurrentEdgeId"]);
			if (edgeId != -1)
			{
				Game.Traffic.Edge currentEdge = aiCar.AICarProxy.Edge;
				// A car with no current edge fails any active current-edge test, and the same
				// holds for the next and previous tests below.
				if (currentEdge == null || currentEdge.Id != edgeId) { return false; }
			}
        }

        if (values.ContainsKey("IfNextEdgeId"))
        {
			int edgeId = int.Parse(values["IfNextEdgeId"]);
			if (edgeId != -1)
			{
				Game.Traffic.Edge nextEdge = aiCar.AICarProxy.NextEdge;
				if (nextEdge == null || nextEdge.Id != edgeId) { return false; }
			}
        }

        if (values.ContainsKey("IfPrevEdgeId"))
        {
			int edgeId = int.Parse(values["IfPrevEdgeId"]);
			if (edgeId != -1)
			{
				Game.Traffic.Edge prevEdge = aiCar.AICarProxy.PrevEdge;
				if (prevEdge == null || prevEdge.Id != edgeId) { return false; }
			}
        }

        return true;
	}

	void ApplyAddEdgeBlocker(AICar aiCar, string eventCode)
	{
		Dictionary<string, string> values = ParseSourceCode(eventCode);

		// EdgeId is required before the conditions are evaluated. It may list several ids, and
		// each edge that is found gets the car's proxy as a blocker.
		if (values.ContainsKey("EdgeId"))
		{
			if (!ConditionsValid(values, aiCar)) { return; }

			List<Game.Traffic.Edge> edges = ParseEdgesList(values["EdgeId"]);

			for(int i = 0; i < edges.Count; i++)
			{
				edges[i].AddBlocker(aiCar.AICarProxy);
			}
		}
	}

	void ApplyRemoveEdgeBlocker(AICar aiCar, string eventCode)
	{
		Dictionary<string, string> values = ParseSourceCode(eventCode);

		if (values.ContainsKey("EdgeId"))
		{
			if (!ConditionsValid(values, aiCar)) { return; }

			List<Game.Traffic.Edge> edges = ParseEdgesList(values["EdgeId"]);

			for(int i = 0; i < edges.Count; i++)
			{
				edges[i].RemoveBlocker(aiCar.AICarProxy);
			}
		}
	} 

	void ApplyAddEdgeArrivingCar(AICar aiCar, string eventCode)
	{
		Dictionary<string, string> values = ParseSourceCode(eventCode);

		if (values.ContainsKey("EdgeId"))
		{
			if (!ConditionsValid(values, aiCar)) { return; }

			List<Game.Traffic.Edge> edges = ParseEdgesList(values["EdgeId"]);

			for(int i = 0; i < edges.Count; i++)
			{
				// Adding skips listed edges that are not ahead of the car.
				if (aiCar.AICarProxy.IsEdgeAhead(edges[i]))
				{
					edges[i].AddArrivingCar(aiCar.AICarProxy);
				}
			}
		}
	}

	/// <summary>
	/// Removes the car from the arriving list of every listed edge, with no check that the edge
	/// lies ahead.
	/// </summary>
	void ApplyRemoveEdgeArrivingCar(AICar aiCar, string eventCode)
	{
		Dictionary<string, string> values = ParseSourceCode(eventCode);

		if (values.ContainsKey("EdgeId"))
		{
			if (!ConditionsValid(values, aiCar)) { return; }

			List<Game.Traffic.Edge> edges = ParseEdgesList(values["EdgeId"]);

			for(int i = 0; i < edges.Count; i++)
			{
				edges[i].RemoveArrivingCar(aiCar.AICarProxy);
			}
		}
	}

    void ApplyActivateLeftIndicators(AICar aiCar, string eventCode)
    {
        Dictionary<string, string> values = ParseSourceCode(eventCode);

		if (!ConditionsValid(values, aiCar)) { return; }

        aiCar.carLights.IndicatorsState = CarIndicatorsState.Left;
    }

    void ApplyActivateRightIndicators(AICar aiCar, string eventCode)
    {
        Dictionary<string, string> values = ParseSourceCode(eventCode);

		if (!ConditionsValid(values, aiCar)) { return; }

        aiCar.carLights.IndicatorsState = CarIndicatorsState.Right;
    }

    void ApplyDeactivateIndicators(AICar aiCar, string eventCode)
    {
        Dictionary<string, string> values = ParseSourceCode(eventCode);

		if (!ConditionsValid(values, aiCar)) { return; }

        aiCar.carLights.DeactivateIndicators();
    }

	void ApplyDivertCar(AICar aiCar, string eventCode)
	{
		Dictionary<string, string> values = ParseSourceCode(eventCode);

		if (!ConditionsValid(values, aiCar)) { return; }

		// When the Diversion or Time key is missing, its value stays 0 and is passed on as 0.
		float diversion = 0f;
		float time = 0f;

		if (values.ContainsKey("Diversion"))
		{
			diversion = float.Parse(values["Diversion"]);
		}

		if (values.ContainsKey("Time"))
		{
			time = float.Parse(values["Time"]);
		}

		aiCar.AICarProxy.Divert(diversion, time);
	}

	void ApplyDriveToOpposite(AICar aiCar, string eventCode)
	{
		Dictionary<string, string> values = ParseSourceCode(eventCode);

		if (!ConditionsValid(values, aiCar)) { return; }

        // When no Time key is given, the value stays 0.
        float time = 0f;

        if (values.ContainsKey("Time"))
        {
			time = float.Parse(values["Time"]);
        }

		aiCar.DriveToOpposite(time);
	}

    /// <summary>
    /// Turns a comma-separated id list into edges. Empty entries are dropped and ids that the graph
    /// does not resolve are skipped, so "3,,7" yields edges 3 and 7 when both exist. An entry that
    /// is not a number makes int.Parse throw.
    /// </summary>
    List<Game.Traffic.Edge> ParseEdgesList(string edgesList)
    {
        List<Game.Traffic.Edge> edges = new List<Game.Traffic.Edge>();
        string[] numbers = edgesList.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < numbers.Length; i++)
        {
            int edgeId = int.Parse(numbers[i]);
            
            Game.Traffic.Edge edge = simulator.TrafficModel.Graph.GetEdgeById(edgeId);
            if (edge != null)
            {
                edges.Add(edge);
            }
        }

        return edges;
    }

    Dictionary<string, string> ParseSourceCode(string code)
    {
		Dictionary<string, string> result = new Dictionary<string, string>();

		// A code such as "EdgeId=3;EdgeDistance=12.5" becomes EdgeId "3" and EdgeDistance "12.5".
		// Keys and values are not trimmed, so spaces around '=' stay in the key and the exact-name
		// lookups will not find it.
		string[] tokens = code.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);

		for(int i = 0; i < tokens.Length; i++)
		{
			string[] values = tokens[i].Split(new char[] {'='});

			// A token with no '=' or with more than one '=' is dropped. A key that appears twice
			// makes Dictionary.Add throw.
			if (values.Length == 2)
			{
				string key = values[0];
				string value = values[1];

				result.Add(key, value);
			}
		}

        return result;
    }
}
}
