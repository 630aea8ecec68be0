using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EngineTests
{
	class Holder : MonoBehaviour {
		[Serializable] public class Slot { public Transform target; }
		public Transform inside, outside;
		public Transform[] bones;
		public Slot slot;
		public int awakes;
		void Awake () { awakes++; }
	}

	class Receiver : MonoBehaviour {
		public List<string> log = new List<string>();
		void Ping () { log.Add("ping"); }
		void Count (int n) { log.Add("count" + n); }
		void Later () { log.Add("later"); }
		public IEnumerator Waits () {
			yield return null;
			log.Add("null");
			yield return new WaitForSeconds(0.1f);
			log.Add("seconds");
		}
	}

	[Fact]
	public void InstantiateRemapsReferencesInsideTheCloneAndKeepsOthers () {
		TestSupport.Fresh();
		GameObject outside = new GameObject("outside");
		GameObject prefab = new GameObject("prefab");
		EngineHost.MakeAsset(prefab);
		GameObject bone = new GameObject("bone");
		bone.transform.parent = prefab.transform;
		Holder holder = prefab.AddComponent<Holder>();
		holder.inside = bone.transform;
		holder.outside = outside.transform;
		holder.bones = new[] { bone.transform, outside.transform };
		holder.slot = new Holder.Slot { target = bone.transform };

		GameObject clone = (GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(3, 0, 0), Quaternion.identity);
		Holder copy = clone.GetComponent<Holder>();

		Assert.Equal("prefab(Clone)", clone.name);
		Assert.Equal(0, holder.awakes);
		Assert.Equal(1, copy.awakes);
		Assert.True(copy.inside != bone.transform && copy.inside.parent == clone.transform);
		Assert.True(copy.bones[0] == copy.inside && copy.bones[1] == outside.transform && copy.outside == outside.transform);
		Assert.True(copy.slot != holder.slot && copy.slot.target == copy.inside);
		Assert.Equal(new Vector3(3, 0, 0), copy.inside.position);
		Assert.True(GameObject.Find("bone") == copy.inside.gameObject);
	}

	[Fact]
	public void SendMessageReachesPrivateMethodsAndSkipsInactiveObjects () {
		TestSupport.Fresh();
		var lines = new List<string>();
		EngineHost.Output = lines.Add;
		GameObject parent = new GameObject("parent");
		GameObject child = new GameObject("child");
		child.transform.parent = parent.transform;
		Receiver up = parent.AddComponent<Receiver>();
		Receiver own = child.AddComponent<Receiver>();

		child.SendMessage("Ping", 5);
		child.SendMessage("Count", 2);
		child.SendMessageUpwards("Ping", (object)null, SendMessageOptions.DontRequireReceiver);
		child.SendMessage("Missing");
		parent.SetActive(false);
		child.SendMessage("Ping", SendMessageOptions.DontRequireReceiver);
		EngineHost.Output = Console.WriteLine;

		Assert.Equal(new[] { "ping", "count2", "ping" }, own.log);
		Assert.Equal(new[] { "ping" }, up.log);
		Assert.Equal(new[] { "Error: SendMessage Missing has no receiver!" }, lines);
	}

	[Fact]
	public void DestroyTakesEffectAtTheEndOfTheFrame () {
		TestSupport.Fresh();
		GameObject doomed = new GameObject("doomed");
		Receiver receiver = doomed.AddComponent<Receiver>();
		UnityEngine.Object.Destroy(doomed);
		Assert.True(doomed && GameObject.Find("doomed") == doomed);
		EngineHost.Step();
		Assert.True(doomed == null && receiver == null && !doomed);
		Assert.Null(GameObject.Find("doomed"));
	}

	[Fact]
	public void SettingParentKeepsTheWorldPose () {
		TestSupport.Fresh();
		Transform parent = new GameObject("parent").transform;
		parent.position = new Vector3(1, 2, 3);
		parent.rotation = Quaternion.AngleAxis(90, Vector3.up);
		parent.localScale = new Vector3(2, 2, 2);
		Transform child = new GameObject("child").transform;
		child.position = new Vector3(5, 0, 0);
		child.rotation = Quaternion.AngleAxis(45, Vector3.forward);

		child.parent = parent;
		Assert.True(child.position == new Vector3(5, 0, 0) && child.rotation == Quaternion.AngleAxis(45, Vector3.forward));
		Assert.True(child.lossyScale == Vector3.one && child.localScale == new Vector3(0.5f, 0.5f, 0.5f));
		parent.RotateAround(new Vector3(1, 2, 3), Vector3.up, 90);
		Assert.True(child.position == new Vector3(-2, 0, -1));
	}

	[Fact]
	public void WaitForSecondsAndInvokeStallAtTimeScaleZeroWhileNullResumes () {
		TestSupport.Fresh();
		Receiver receiver = new GameObject("r").AddComponent<Receiver>();
		receiver.StartCoroutine(receiver.Waits());
		receiver.Invoke("Later", 0.05f);
		Time.timeScale = 0f;
		EngineHost.Step(30);
		Assert.Equal(new[] { "null" }, receiver.log);
		Assert.Equal(0f, Time.time);
		Assert.True(Time.realtimeSinceStartup >= 0.5f);
		Time.timeScale = 1f;
		EngineHost.Step(7);
		Assert.Equal(new[] { "null", "later", "seconds" }, receiver.log);
	}

	[Fact]
	public void LoadLevelKeepsDontDestroyOnLoadObjectsAndTheirCoroutines () {
		TestSupport.Fresh();
		EngineHost.RegisterScene(2, "Second", () => new GameObject("built").AddComponent<Receiver>());
		GameObject kept = new GameObject("kept");
		Receiver receiver = kept.AddComponent<Receiver>();
		UnityEngine.Object.DontDestroyOnLoad(kept);
		GameObject dropped = new GameObject("dropped");
		receiver.StartCoroutine(receiver.Waits());

		Application.LoadLevel(2);
		Assert.True(Application.loadedLevel == 2 && Application.loadedLevelName == "Second" && dropped);
		EngineHost.Step(8);
		Assert.True(dropped == null && kept && GameObject.Find("built"));
		Assert.Equal(new[] { "null", "seconds" }, receiver.log);
	}
}
