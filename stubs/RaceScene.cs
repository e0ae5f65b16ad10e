// Stand-in for the race scene that Unity would load: its objects built in code, and MotorGameLogic's fields filled as the scene's inspector would.
using System.Reflection;
using UnityEngine;

public class RaceScene
{
	static Dictionary<string, int> arrayLengths = new Dictionary<string, int>
	{
		{"AIGameObjectFlag", 6}, {"CupTypeTexture", 3}, {"FinishContentDescribeTexture", 6}, {"FinishBigNumTexture", 7},
		{"UIShowOnlineFinishTime", 4}, {"ShowTimeOnlineFinishTime", 4}, {"UIShowOnlineFinishName", 4}, {"UIShowOnlineFinishRank", 4}, {"UIShowOnlineFinishLine", 4},
	};

	// Builds the scene on a clean engine stand-in, ready for its first frame.
	public static MotorGameLogic Build()
	{
		for(int i = 0; i < 6; i++)
		{
			new GameObject("RaceSpawn" + (i + 1).ToString()).transform.position = new Vector3(10f * (i % 2), 0f, -8f * i);
		}
		GameObject corner = new GameObject("SceneCornerTL");
		corner.tag = "sceneCorner_TL";
		corner.transform.position = new Vector3(-100f, 0f, 100f);
		corner = new GameObject("SceneCornerBR");
		corner.tag = "sceneCorner_BR";
		corner.transform.position = new Vector3(100f, 0f, -100f);
		new GameObject("Water").layer = 4;

		GameObject mainCamera = new GameObject("Main Camera");
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<CarSmoothFollow>();
		mainCamera.AddComponent<Animation>();
		mainCamera.AddComponent<RaceCountDown>();

		for(int i = 0; i < 10; i++)
		{
			GameObject motor = new GameObject("Motor" + i.ToString());
			motor.AddComponent<MotorBoatControl>();
			motor.AddComponent<BuoyancyControl>();
			motor.AddComponent<Rigidbody>();
			motor.AddComponent<Animation>();
			GameManager.motorPrefabObjects[i] = motor;
		}

		MotorGameLogic logic = new GameObject("MotorGameLogic").AddComponent<MotorGameLogic>();
		foreach(FieldInfo field in typeof(MotorGameLogic).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
		{
			if(!field.FieldType.IsArray)
			{
				field.SetValue(logic, Make(field.FieldType, field.Name));
			}
			else if(arrayLengths.ContainsKey(field.Name))
			{
				Array items = Array.CreateInstance(field.FieldType.GetElementType(), arrayLengths[field.Name]);
				for(int i = 0; i < items.Length; i++)
				{
					items.SetValue(Make(field.FieldType.GetElementType(), field.Name + i.ToString()), i);
				}
				field.SetValue(logic, items);
			}
		}

		Mesh mapMesh = new Mesh();
		mapMesh.vertices = new Vector3[]{new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f)};
		mapMesh.uv = new Vector2[]{new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f)};
		logic.MiniMapGameObject.AddComponent<MeshFilter>().mesh = mapMesh;
		logic.MiniMapGameObject.AddComponent<Renderer>().sharedMaterial = new Material();
		logic.propEffertObject.AddComponent<ParticleEmitter>();
		logic.ShowCupObject.AddComponent<Animation>();
		foreach(GameObject textureObject in new GameObject[]{logic.ShowCupObject, logic.ShowFinishContentObject, logic.FinishBigNumObject})
		{
			textureObject.AddComponent<GUITexture>();
		}
		foreach(GameObject nameObject in logic.UIShowOnlineFinishName)
		{
			nameObject.AddComponent<GUIText>();
		}

		Attach(logic.MiniMapGameObject, logic.AIGameObjectFlag);
		Attach(logic.GameInUI2D, logic.BestTimeShowObj);
		Attach(logic.UIResults, logic.UIResultInfo, logic.UIOnLineResultInfo, logic.UIFinsihButtonRestart);
		Attach(logic.UIResultInfo, logic.CupBkGameObject, logic.ShowFinishContentObject, logic.FinishBigNumObject);
		foreach(GameObject[] row in new GameObject[][]{logic.UIShowOnlineFinishTime, logic.UIShowOnlineFinishName, logic.UIShowOnlineFinishRank, logic.UIShowOnlineFinishLine})
		{
			Attach(logic.UIOnLineResultInfo, row);
		}
		return logic;
	}

	// A texture asset, or an object of the scene's UI, which starts hidden.
	static object Make(Type type, string name)
	{
		if(typeof(Texture).IsAssignableFrom(type))
		{
			Texture texture = (Texture)Activator.CreateInstance(type);
			texture.name = name;
			return texture;
		}
		GameObject gameObject = new GameObject(name);
		gameObject.active = false;
		return type == typeof(GameObject) ? gameObject : gameObject.AddComponent(type);
	}

	static void Attach(GameObject parent, params GameObject[] children)
	{
		foreach(GameObject child in children)
		{
			child.transform.parent = parent.transform;
		}
	}
}
