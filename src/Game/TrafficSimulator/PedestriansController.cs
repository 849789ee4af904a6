/*
 * Owns a pooled population of pedestrians and moves its size towards PedestriansCount by adding or
 * removing one pedestrian per frame. New pedestrians are built from a prefab plus a model prefab
 * and an animator controller, both looked up by asset name. Removed pedestrians are deactivated
 * and kept on a stack for reuse. When a culling target is set, pedestrians outside the circular
 * culling area are warped to a point the culler picks, and each is rechecked only after a random
 * lock delay. It also sends world events and freezes or unfreezes all active pedestrians.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Game.TrafficSimulator
{
	public class PedestriansController : MonoBehaviour
	{
		public PedestrianAreasController pedestrianAreasController;
		public Pedestrian pedestrianPrefab;
		public PedestrianModel[] pedestrianModels;
		public RuntimeAnimatorController[] pedestrianAnimations;

		/// <summary>
		/// Pedestrians in use; GetPedestrian adds to it and PutBackPedestrian removes from it.
		/// </summary>
		private List<Pedestrian> pedestrians;
		/// <summary>
		/// Deactivated pedestrians waiting for reuse; the most recently removed one is reused
		/// first.
		/// </summary>
		private Stack<Pedestrian> pedestriansPool;
		private PedestrianCircularAreaCuller areaCuller;
		private bool cullingEnabled;
		private Transform cullingTarget;
		/// <summary>
		/// While true, the culling pass is skipped, so frozen pedestrians are not warped.
		/// </summary>
		private bool pedestriansFrozen;

		public int NumberOfPedestrians
		{
			get 
			{
				return pedestrians.Count;
			}
		}

		/// <summary>
		/// Target population; Update moves NumberOfPedestrians towards it by one per frame.
		/// </summary>
		public int PedestriansCount { get; set; }

		public bool CullingEnabled
		{
			get 
			{
				return cullingEnabled;
			}
			set 
			{
				if (cullingEnabled != value) 
				{
					cullingEnabled = value;
				}
			}
		}

		public float CullingRadius
		{
			get 
			{
				return areaCuller.Radius;
			}
			set 
			{
				areaCuller.Radius = value;
			}
		}

		public Vector3 CullingCenter
		{
			get 
			{
				return areaCuller.Center;
			}
			set 
			{
				areaCuller.Center = value;
			}
		}

		public float CullingSafeZone
		{
			get 
			{
				return areaCuller.SafeZone;
			}
			set 
			{
				areaCuller.SafeZone = value;
			}
		}

		public Transform CullingTarget
		{
			get 
			{
				return cullingTarget;
			}
			set 
			{
				if (cullingTarget != value) 
				{
					cullingTarget = value;
					// Assigning a target turns culling on, and clearing it turns culling off.
					if (cullingTarget == null) 
					{
						CullingEnabled = false;
					} 
					else 
					{
						CullingEnabled = true;
					}
				}
			}
		}

		public List<Pedestrian> Pedestrians
		{
			get 
			{
				return pedestrians;
			}
		}

		/// <summary>
		/// Creates a fresh pedestrian without using the pool, adding it to the tracked list or
		/// activating it; returns null if the model or animation lookup fails.
		/// </summary>
		public Pedestrian BuildPedestrian(Vector3 position, PedestrianArea pedestrianArea, bool useNavMesh, PedestrianModelType modelType, PedestrianAnimationType animationType, PedestrianBehaviourType behaviourType)
		{
			return InstantiatePedestrian(position, pedestrianArea, useNavMesh, modelType, animationType, behaviourType);
		}

		public Pedestrian AddPedestrian()
		{
			PedestrianArea pedestrianArea = pedestrianAreasController.GetRandomPedestrianArea();
			if (pedestrianArea == null) 
			{
				Debug.LogError("Nelze pridat chodce, protoze neexistuje zadna oblast pro chodce.");
				return null;
			}
			Vector3 position = pedestrianArea.GetRandomPoint();
			// A zero vector from GetRandomPoint counts as no free point, so a point exactly at the
			// world origin is rejected too.
			if (position == Vector3.zero) 
			{
				Debug.LogError("Nelze pridat chodce, protoze neexstuje zadny volny bod v oblasti pro chodce.");
				return null;
			}
			return AddPedestrian(position, pedestrianArea);
		}

		public Pedestrian AddPedestrian(Vector3 position, PedestrianArea pedestrianArea)
		{
			// Position and area matter here only when the pool is empty and a new instance is
			// made; Activate then warps either kind to position.
			Pedestrian pedestrian = GetPedestrian(position, pedestrianArea);
			pedestrian.Activate(position, pedestrianArea);
			return pedestrian;
		}

		public void RemovePedestrian(Pedestrian pedestrian)
		{
			pedestrian.Deactivate();
			PutBackPedestrian(pedestrian);
		}

		public void RemoveAllPedestrians()
		{
			// Zeroing the target first stops UpdatePedestriansCount from adding pedestrians back
			// on the next frame.
			PedestriansCount = 0;
			// Iterates over a copy because RemovePedestrian removes entries from pedestrians.
			var p = new List<Pedestrian>(pedestrians.ToArray());
			for (int i = 0; i < p.Count; i++)
			{
				RemovePedestrian(p[i]);
			}
		}

		public void TriggerPedestrianWorldEvent(PedestrianWorldEvent evt)
		{
			// Distances are compared as squares to avoid a square root: with Radius 10 the limit
			// is 100, so a pedestrian 12 units away (144) is skipped and one 8 units away (64)
			// gets the event.
			float worldEventRadius = evt.Radius * evt.Radius;
			for (int i = 0; i < pedestrians.Count; i++)
			{
				bool send = true;
				// A radius of 0 or less sends the event to every tracked pedestrian.
				if (evt.Radius > 0f)
				{
					// Distance is measured from the navigation agent, not the model container.
					float sqrMagnitudeDist = (pedestrians[i].navigationAgent.transform.position - evt.Position).sqrMagnitude;
					if (sqrMagnitudeDist > worldEventRadius)
					{
						send = false;
					}
				}
				if (send)
				{
					pedestrians[i].gameObject.SendMessage("OnPedestrianWorldEvent", evt, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		public void FreezePedestrians()
		{
			pedestriansFrozen = true;
			for (int i = 0; i < pedestrians.Count; i++)
			{
				// Inactive pedestrians are left alone; Deactivate already cleared their frozen
				// state.
				if (pedestrians[i].Active)
				{
					pedestrians[i].Frozen = true;
				}
			}
		}

		public void UnfreezePedestrians()
		{
			pedestriansFrozen = false;
			for (int i = 0; i < pedestrians.Count; i++)
			{
				if (pedestrians[i].Active)
				{
					pedestrians[i].Frozen = false;
				}
			}
		}

		void Awake()
		{
			pedestrians = new List<Pedestrian>();
			pedestriansPool = new Stack<Pedestrian>();
			// The culler is created here, so the Culling properties can be used only after Awake.
			areaCuller = new PedestrianCircularAreaCuller(100f, 30f);
		}
		
		void Update()
		{
			UpdatePedestriansCount();
			if (cullingEnabled)
			{
				UpdateCulling();
			}
		}

		void UpdatePedestriansCount()
		{
			if (pedestrians == null)
				return;
			
			// Raising the target from 0 to 5 takes five frames. When AddPedestrian finds no area
			// or free point it adds nothing, and the next frame tries again.
			if (pedestrians.Count < PedestriansCount)
			{
				AddPedestrian();
			}
			else if (pedestrians.Count > PedestriansCount)
			{
				// Removes the first entry in the list.
				Pedestrian ped = pedestrians[0];
				RemovePedestrian(ped);
			}
		}

		void UpdateCulling()
		{
			if (pedestriansFrozen)
				return;

			if (cullingTarget != null)
			{
				// The culling circle follows the target before each pass.
				CullingCenter = cullingTarget.position;
			}
			for (int i = 0; i < pedestrians.Count; i++)
			{
				// Locked pedestrians are skipped, so each one is examined once per lock period
				// rather than every frame.
				if (pedestrians[i].WarpLocked) 
					continue;
				
				Vector3 ppos = pedestrians[i].modelContainer.transform.position;
				// Only pedestrians outside the area are warped. A successful warp locks the
				// pedestrian for 2 to 4 seconds; one inside the area, or one whose warp found no
				// position, is rechecked after 0.8 to 1.6 seconds.
				if (!areaCuller.IsPointInside(ppos) && WarpPedestrian(pedestrians[i]))
				{
					pedestrians[i].LockWarp(UnityEngine.Random.Range(2f, 4f));
				}
				else
				{
					pedestrians[i].LockWarp(UnityEngine.Random.Range(0.8f, 1.6f));
				}
			}
		}

		bool WarpPedestrian(Pedestrian pedestrian)
		{
			Vector3 warpPosition = pedestrian.modelContainer.transform.position;;
			Vector3 position;
			PedestrianArea pedestrianArea;
			// The culler picks the new point and area from the current model position; when it
			// finds none, the pedestrian stays where it is.
			if (areaCuller.RandomAreaPosition(warpPosition, out position, out pedestrianArea))
			{
				pedestrian.WarpTo(position, pedestrianArea);
				return true;
			}
			return false;
		}
		
		Pedestrian GetPedestrian(Vector3 position, PedestrianArea pedestrianArea)
		{
			Pedestrian pedestrian = null;
			// The pool is used first; a new random pedestrian is created only when the pool is
			// empty.
			if (pedestriansPool.Count > 0) 
			{
				pedestrian = pedestriansPool.Pop();
			}
			else 
			{
				pedestrian = InstantiateRandomPedestrian(position, pedestrianArea);
			}
			pedestrians.Add(pedestrian);
			return pedestrian;
		}

		void PutBackPedestrian(Pedestrian pedestrian)
		{
			pedestrians.Remove(pedestrian);
			pedestriansPool.Push(pedestrian);
		}

		Pedestrian InstantiatePedestrian(Vector3 position, PedestrianArea pedestrianArea, bool useNavMesh, PedestrianModelType modelType, PedestrianAnimationType animationType, PedestrianBehaviourType behaviourType)
		{
			PedestrianModel pedestrianModelPrefab = GetPedestrianModel(modelType);
			// Returns null if the model name or animator controller name has no match in the
			// inspector arrays.
			if (pedestrianModelPrefab == null) return null;
			RuntimeAnimatorController pedestrianAnimator = GetPedestrianAnimation(animationType);
			if (pedestrianAnimator == null) return null;

			// Spawned at the origin and then moved: the agent is placed at position and the
			// container's height is matched to it.
			Pedestrian pedestrian = (Pedestrian)Instantiate(pedestrianPrefab, Vector3.zero, Quaternion.identity);
			pedestrian.transform.parent = transform;
			pedestrian.navigationAgent.transform.position = position;
			Vector3 modelPos = pedestrian.modelContainer.transform.position;
			modelPos.y = pedestrian.navigationAgent.transform.position.y;
			pedestrian.modelContainer.transform.position = modelPos;
			
			pedestrian.name = "Pedestrian";
			PedestrianModel pedestrianModel = (PedestrianModel)Instantiate(pedestrianModelPrefab, Vector3.zero, Quaternion.identity);
			pedestrianModel.name = pedestrianModelPrefab.name;
			pedestrian.model = pedestrianModel;
			// The model sits at the container's local origin, so it follows the container that
			// Pedestrian moves each frame.
			pedestrianModel.transform.parent = pedestrian.modelContainer.transform;
			pedestrianModel.transform.localPosition = Vector3.zero;
			pedestrian.model.SetPedestrianAnimation(pedestrianAnimator);
			
			InitPedestrianBehaviour(pedestrian, behaviourType);
			// Init runs last; it adds the navigation agents with the requested mode.
			pedestrian.Init(this, useNavMesh);
			
			return pedestrian;
		}

		Pedestrian InstantiateRandomPedestrian(Vector3 position, PedestrianArea pedestrianArea)
		{
			// A new System.Random is made on each call; animation and behaviour types are drawn
			// from all enum values.
			System.Random rnd = new System.Random();
			Array animationTypeArr = Enum.GetValues(typeof(PedestrianAnimationType));
			PedestrianAnimationType animationType = (PedestrianAnimationType)animationTypeArr.GetValue(rnd.Next(animationTypeArr.Length));
			Array behaviourTypeArr = Enum.GetValues(typeof(PedestrianBehaviourType));
			PedestrianBehaviourType behaviourType = (PedestrianBehaviourType)behaviourTypeArr.GetValue(rnd.Next(behaviourTypeArr.Length));
			// Empty is swapped for Default, so a random pedestrian never gets the empty behaviour.
			if (behaviourType == PedestrianBehaviourType.Empty)
				behaviourType = PedestrianBehaviourType.Default;
			
			PedestrianModelType modelType = PedestrianModelType.Carl;
			// The integer overload excludes 8, giving 0 to 7; 0 keeps Carl, and model types not
			// listed in the switch are never picked here.
			int modelIndex = UnityEngine.Random.Range (0, 8);
			switch (modelIndex) 
			{
			case 1: 
				{
					modelType = PedestrianModelType.Justin;
				} break;
			case 2: 
				{
					modelType = PedestrianModelType.Vincent;
				} break;
			case 3: 
				{
					modelType = PedestrianModelType.Joan;
				} break;
			case 4: 
				{
					modelType = PedestrianModelType.Joan2;
				} break;
			case 5: 
				{
					modelType = PedestrianModelType.Joan3;
				} break;
			case 6: 
				{
					modelType = PedestrianModelType.Joan4;
				} break;
			case 7: 
				{
					modelType = PedestrianModelType.Alexis;
				} break;
			}
			
			// Random pedestrians always use the NavMeshAgent.
			return InstantiatePedestrian(position, pedestrianArea, true, modelType, animationType, behaviourType);
		}

		RuntimeAnimatorController GetPedestrianAnimation(PedestrianAnimationType animationType)
		{
			// Animation types other than DefaultMale and DefaultFemale fall back to the default
			// name.
			string name = "DefaultPedestrianAnimation";
			switch (animationType) 
			{
				case PedestrianAnimationType.DefaultMale:
				{
					name = "DefaultMalePedestrianAnimation";
					break;
				}
				case PedestrianAnimationType.DefaultFemale:
				{
					name = "DefaultFemalePedestrianAnimation";
					break;
				}
			}
			// Returns the first controller whose asset name matches, or null when none does.
			for (int i = 0; i < pedestrianAnimations.Length; i++) 
			{
				if (pedestrianAnimations[i].name == name) 
				{
					return pedestrianAnimations[i];
				}
			}
			return null;			
		}

		PedestrianModel GetPedestrianModel(PedestrianModelType modelType)
		{
			// Types not in the switch use the default model name; the lookup needs an exact prefab
			// name match.
			string name = "DefaultPedestrianModel";
			switch (modelType) 
			{
				case PedestrianModelType.Default:
				{
					name = "DefaultPedestrianModel";
					break;
				}
				case PedestrianModelType.RobotKyle:
				{
					name = "RobotKylePedestrianModel";
					break;
				}
				case PedestrianModelType.TeddyBear:
				{
					name = "TeddyBearPedestrianModel";
					break;
				}
				case PedestrianModelType.Teddy:
				{
					name = "TeddyPedestrianModel";
					break;
				}
				case PedestrianModelType.Carl:
				{
					name = "CarlPedestrianModel";
					break;
				}
				case PedestrianModelType.Justin:
				{
					name = "JustinPedestrianModel";
					break;
				}
				case PedestrianModelType.Vincent:
				{
					name = "VincentPedestrianModel";
					break;
				}
				case PedestrianModelType.Mia:
				{
					name = "MiaPedestrianModel";
					break;
				}
				case PedestrianModelType.Joan:
				{
					name = "JoanPedestrianModel";
					break;
				}
				case PedestrianModelType.Joan2:
				{
					name = "Joan2PedestrianModel";
					break;
				}
				case PedestrianModelType.Joan3:
				{
					name = "Joan3PedestrianModel";
					break;
				}
				case PedestrianModelType.Joan4:
				{
					name = "Joan4PedestrianModel";
					break;
				}
				case PedestrianModelType.Alexis:
				{
					name = "AlexisPedestrianModel";
					break;
				}
			}
			for (int i = 0; i < pedestrianModels.Length; i++) 
			{
				if (pedestrianModels[i].name == name) 
				{
					return pedestrianModels[i];
				}
			}
			return null;
		}

		void InitPedestrianBehaviour(Pedestrian pedestrian, PedestrianBehaviourType behaviourType)
		{
			// Behaviour types other than Default and Empty add no behaviour component.
			switch (behaviourType) 
			{
				case PedestrianBehaviourType.Default:
				{
					pedestrian.gameObject.AddComponent<DefaultPedestrianBehaviour>();
					break;
				}
				case PedestrianBehaviourType.Empty:
				{
					pedestrian.gameObject.AddComponent<EmptyPedestrianBehaviour>();
					break;
				}
			}
		}
	}
}
