/*
 * Runs the example's course scene frame by frame through EngineHost and checks what the knight and
 * the objects around it do: positions, movement styles, the life clock, death counts, playing
 * clips and attachments. Most tests begin with Course, which calls TestSupport.Fresh, registers
 * every scene, loads scene 6 and moves the knight before any frame runs; calling Course again
 * starts over from that point. The static properties look the knight and its components up on each
 * use, so they follow the knight of the latest load. Until steps one frame at a time, and depleted
 * is a static count fed by CountDepleted's hit delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static TestSupport;

/// <summary>A level played on the example's course: motion, clock, pickups, hits, animation, equipment, gates, audio.</summary>
public class KnightTests
{
	/// <summary>The example's course started directly (as --scene 6 does), the knight put at x, y before its first frame.</summary>
	static void Course (float x = 0f, float y = 1f) {
		TestSupport.Fresh();
		EngineHost.Output = line => { };
		Scenes.RegisterAll();
		EngineHost.LoadFirstScene(6);
		// No frame runs in Course, so the knight's first frame starts from this position and
		// anything a test sets right after Course is in place before that frame.
		Knight.transform.position = new Vector3(x, y, 0f);
	}
	static GameObject Knight => GameObject.FindWithTag("Player");
	static KnightMotion Motion => Knight.GetComponent<KnightMotion>();
	static KnightInventory Inventory => Knight.GetComponent<KnightInventory>();
	static Animation Clips => Knight.animation;
	static Vector3 Position => Knight.transform.position;
	static AudioDirector Director => AudioDirector.GetDirector();
	static void Step (int frames = 1) => EngineHost.Step(frames);
	/// <summary>
	/// The final call asks done once more, so the result is true without any step when the
	/// condition already holds, and false when it still fails after the limit; tests wrap it in
	/// Assert.True to wait for an event, or in Assert.False, as with the ambient player, to show
	/// something stays off for a few frames.
	/// </summary>
	static bool Until (Func<bool> done, int frames = 600) {
		for (int i = 0; i < frames && !done(); i++) Step();
		return done();
	}
	/// <summary>The clips the Audio Director's channels are playing.</summary>
	static List<string> Playing => Director.GetComponents<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToList();
	static AudioClip Clip (string name, float length) => new AudioClip { name = name, length = length };
	/// <summary>
	/// Shared static count of TimeDepleted hits; CountDepleted zeroes it, so each test that counts
	/// calls it after Course.
	/// </summary>
	static int depleted;
	static void CountDepleted () {
		depleted = 0;
		// Registered on the current knight's KnightMotion, so it must come after Course and only
		// counts hits that knight receives; every other hit type is ignored, and the delegate
		// answers false for every hit.
		Motion.RegisterTakeHitDelegate(type => { if (type == HitRecord.HitType.TimeDepleted) depleted++; return false; });
	}

	[Fact]
	public void RunsUpTheSlopeJumpsWallSlidesSlidesUnderTheCeilingAndTheCameraFollows () {
		Course(36f);
		Step(120);
		// From x 36, 120 frames must carry the knight to between 47 and 50 at a height of about 3,
		// with the main camera exactly 2 up and 10 back from it.
		Assert.InRange(Position.x, 47f, 50f);
		Assert.InRange(Position.y, 2.9f, 3.1f);
		Transform camera = GameObject.FindWithTag("MainCamera").transform;
		Assert.Equal(Position + new Vector3(0f, 2f, -10f), camera.position);
		// Moved to x 67, y 3, a jump must give upward speed over 5, then within 60 frames a wall
		// slide facing left with drag on the rigidbody, and later ground again at a height of
		// about 3.
		Knight.transform.position = new Vector3(67f, 3f, 0f);
		Press(KeyCode.Space);
		Assert.True(Knight.rigidbody.velocity.y > 5f && !Motion.Grounded);
		Assert.True(Until(() => Motion.Style == KnightMotion.MovementStyle.WallSlide, 60));
		Assert.True(Knight.transform.right.x < -0.99f && Knight.rigidbody.drag > 0f);
		Assert.True(Until(() => Motion.Grounded));
		Assert.InRange(Position.y, 2.99f, 3.01f);
		// With JumpAllowed off, Space must leave the knight on the ground.
		Inventory.JumpAllowed = false;
		Press(KeyCode.Space);
		Assert.True(Motion.Grounded);
		Knight.transform.position = new Vector3(56.5f, 3f, 0f);
		// Down held for two frames starts a slide that is still a slide 40 frames after release
		// and back to Normal within 60 more, between x 48.5 and 50, so from 56.5 the knight has
		// moved left.
		EngineHost.SetKey(KeyCode.DownArrow, true);
		Step(2);
		EngineHost.SetKey(KeyCode.DownArrow, false);
		Step(40);
		Assert.Equal(KnightMotion.MovementStyle.Slide, Motion.Style);
		Assert.True(Until(() => Motion.Style == KnightMotion.MovementStyle.Normal, 60));
		Assert.InRange(Position.x, 48.5f, 50f);
	}

	[Fact]
	public void TheClockRunsDownSendsTimeDepletedOnceAndEndsInDeathOnRealTime () {
		Course(27f);
		Inventory.initialLifeTime = 1f;
		Step();
		// Registered after the first frame; from here on it counts every TimeDepleted hit.
		CountDepleted();
		Step(30);
		// At 1/60 s a step, 31 frames take about 0.52 s of the one second, leaving roughly 0.48,
		// inside 0.47 to 0.5.
		Assert.InRange(Inventory.RemainingLife, 0.47f, 0.5f);
		Assert.True(Until(() => Inventory.RemainingLife == 0f));
		Step();
		// With timeScale 0 for 60 frames the clock still falls from 0 to about -1 and no second
		// TimeDepleted arrives, so the clock runs on real time and the hit is sent once.
		Time.timeScale = 0f;
		Step(60);
		Assert.Equal(1, depleted);
		Assert.InRange(Inventory.RemainingLife, -1.05f, -0.95f);
		// Back at timeScale 1, the death is counted within 130 frames, by which the clock has
		// reached about -3, and a load is under way.
		Time.timeScale = 1f;
		Assert.Equal(0, GameProgression.Instance.CurrentLevelDeaths);
		Assert.True(Until(() => GameProgression.Instance.CurrentLevelDeaths == 1, 130));
		Assert.InRange(Inventory.RemainingLife, -3.05f, -3f);
		Assert.True(GameProgression.Instance.LoadInProgress());
	}

	[Fact]
	public void CoinsKeyAndGearArePickedUpAndAnsweredBack () {
		Course();
		// Four seconds of life; after 100 frames, about 1.7 s, all three coins are taken and their
		// tagged objects gone, yet life stands between 7 and 8, so the pickups have added time.
		Inventory.initialLifeTime = 4f;
		Step(100);
		Assert.Equal(3, Inventory.CoinCount);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Coin"));
		Assert.InRange(Inventory.RemainingLife, 7f, 8f);
		Assert.False(Inventory.CollectedSecret);
		// After 19 more frames a jump must pick up the secret gear within 60 frames, and the
		// Secret Gear object can then no longer be found.
		Step(19);
		Press(KeyCode.Space);
		Assert.True(Until(() => Inventory.CollectedSecret, 60));
		Assert.Null(GameObject.Find("Secret Gear"));
	}

	[Fact]
	public void ThePitDisconnectsTheCameraAndCountsOneDeathBeforeTheReset () {
		Course();
		FollowCameraScript follow = GameObject.FindWithTag("MainCamera").GetComponent<FollowCameraScript>();
		// With no input the camera first drops its target; the camera x taken at that moment must
		// still hold after the death is counted.
		Assert.True(Until(() => follow.target == null));
		float cameraX = follow.transform.position.x;
		Assert.True(Until(() => Motion.Style == KnightMotion.MovementStyle.Death));
		// Death stops the rigidbody, to three decimals.
		Assert.Equal(0f, Knight.rigidbody.velocity.magnitude, 3);
		// The death is counted between 50 and 70 frames after the Death style begins, and a load
		// starts.
		Step(50);
		Assert.Equal(0, GameProgression.Instance.CurrentLevelDeaths);
		Step(20);
		Assert.Equal(1, GameProgression.Instance.CurrentLevelDeaths);
		Assert.Equal(cameraX, follow.transform.position.x);
		Assert.True(GameProgression.Instance.LoadInProgress());
	}

	[Fact]
	public void AnEnemyKillsAndTheShieldBlocksFireWhichWindsTheKey () {
		Course(54f, 3f);
		// From x 54, y 3 the knight is killed within 90 frames and knocked up and to the left; the
		// death is counted within 200 frames.
		Assert.True(Until(() => Motion.Style == KnightMotion.MovementStyle.Death, 90));
		Assert.True(Knight.rigidbody.velocity.x < 0f && Knight.rigidbody.velocity.y > 0f);
		Assert.True(Until(() => GameProgression.Instance.CurrentLevelDeaths == 1, 200));

		// A fresh course with a ShieldBlockableFire volume at x 56 and the Enemy object switched
		// off: with Up held the knight raises its shield, survives, and its life goes from 3 to
		// between 9 and 10 in 42 frames, so blocking adds time.
		Course(54f, 3f);
		Scenes.CourseHit("Fire", new Vector3(56f, 3f, 0f), new Vector3(0.5f, 2f, 1f), HitRecord.HitType.ShieldBlockableFire);
		GameObject.Find("Enemy").SetActive(false);
		Inventory.initialLifeTime = 3f;
		Step(2);
		EngineHost.SetKey(KeyCode.UpArrow, true);
		Step(40);
		Assert.Equal(KnightMotion.AttackType.ShieldUp, Motion.Attack);
		Assert.NotEqual(KnightMotion.MovementStyle.Death, Motion.Style);
		Assert.InRange(Inventory.RemainingLife, 9f, 10f);
	}

	[Fact]
	public void AnimationStatesAndSoundsFollowTheRunJumpAndSlide () {
		Course(27f);
		// The recorder is given to KnightAnimation before the first frame; its Entries, read at
		// the end with step clips left out and a null clip named end, must hold grunt, slide loop
		// and end in that order.
		KeyRecorder recorder = Knight.AddComponent<KeyRecorder>();
		Knight.GetComponent<KnightAnimation>().Recorder = recorder;
		Step(10);
		// Ten frames of running: run plays and one of the director's channels plays a step clip.
		Assert.True(Clips.IsPlaying("run"));
		Assert.Contains(Playing, clip => clip.StartsWith("step"));
		Press(KeyCode.Space);
		Assert.True(Clips.IsPlaying("jump"));
		Assert.Contains("grunt", Playing);
		// After the jump the air states follow in order, up then down, and on landing run and
		// landSoft play together.
		Assert.True(Until(() => Clips.IsPlaying("airUp"), 30));
		Assert.True(Until(() => Clips.IsPlaying("airDown"), 60));
		Assert.True(Until(() => Clips.IsPlaying("run")));
		Assert.True(Clips.IsPlaying("landSoft"));
		// Sliding plays the slide state, starts slide loop on the AudioMixer's source and hides
		// the weapon attachment; releasing Down brings back run and shows the weapon again.
		EngineHost.SetKey(KeyCode.DownArrow, true);
		Step(2);
		AudioSource loop = Knight.GetComponent<AudioMixer>().Source;
		Assert.True(Clips.IsPlaying("slide") && loop.isPlaying && loop.clip.name == "slide loop");
		Assert.False(Inventory.IsAttachmentVisible(ItemDatabase.AttachPoint.Weapon));
		EngineHost.SetKey(KeyCode.DownArrow, false);
		Assert.True(Until(() => Clips.IsPlaying("run"), 60));
		Assert.True(Inventory.IsAttachmentVisible(ItemDatabase.AttachPoint.Weapon));
		// The loop does not stop at once: one frame later it still plays below full volume, and
		// within 15 more it has stopped.
		Step();
		Assert.True(loop.isPlaying && loop.volume < 1f);
		Step(15);
		Assert.False(loop.isPlaying);
		Assert.Equal(new[] { "grunt", "slide loop", "end" }, recorder.Entries.Select(e => e.clip == null ? "end" : e.clip.name).Where(name => !name.StartsWith("step")));
	}

	[Fact]
	public void EquipmentIsAttachedAtItsPointsFromTheInventoryAndMessages () {
		Course();
		Step();
		// A frame has run, so the helm is already attached under the Head bone reached by
		// Skeleton/Hips/Spine/Head, with Default Head switched off.
		Transform head = Knight.transform.Find("Skeleton/Hips/Spine/Head");
		Transform helm = head.Find("helm_feathered(Clone)");
		Assert.False(head.Find("Default Head").gameObject.activeSelf);
		// The helm's skinned mesh must use the knight's own Head as its first bone, and no Head
		// copy may remain inside the helm.
		Assert.Same(head, helm.GetComponentInChildren<SkinnedMeshRenderer>().bones[0]);
		Assert.Null(helm.Find("Head"));
		Assert.True(Inventory.IsAttachmentVisible(ItemDatabase.AttachPoint.Weapon));
		Transform spine = head.parent;
		// Equip takes effect during SendMessage, hiding Default Body and adding the clone under
		// the spine; after Unequip a frame is stepped before checking that the default is back and
		// the clone gone.
		Knight.SendMessage("Equip", "body_knightmare");
		Assert.False(spine.Find("Default Body").gameObject.activeSelf);
		Assert.NotNull(spine.Find("body_knightmare(Clone)"));
		Knight.SendMessage("Unequip", "body_knightmare");
		Step();
		Assert.True(spine.Find("Default Body").gameObject.activeSelf);
		Assert.Null(spine.Find("body_knightmare(Clone)"));
		// Preview changes the helm's shader at once; after SetAttachmentAsOwned and a frame, the
		// helm is found again by name and must use Diffuse.
		Knight.SendMessage("SetAttachmentAsPreview", "helm_feathered");
		Assert.Equal("Preview", helm.GetComponentInChildren<Renderer>().material.shader.name);
		Knight.SendMessage("SetAttachmentAsOwned", "helm_feathered");
		Step();
		Assert.Equal("Diffuse", head.Find("helm_feathered(Clone)").GetComponentInChildren<Renderer>().material.shader.name);
		// Buying makes the shield owned without equipping it.
		Knight.SendMessage("BoughtItem", "shield_wooden");
		Assert.True(InventoryManager.Instance.GetOwned("shield_wooden") && !InventoryManager.Instance.GetEquipped("shield_wooden"));
		InventoryManager.Instance.SetOwned("shield_wooden", true);
		// With ShieldEquippable off, InventoryChanged leaves Hand_L without a shield clone
		// although the shield is owned; turned on again, the same message attaches it.
		Inventory.ShieldEquippable = false;
		Knight.SendMessage("InventoryChanged");
		Assert.Null(spine.Find("Hand_L/shield_wooden(Clone)"));
		Inventory.ShieldEquippable = true;
		Knight.SendMessage("InventoryChanged");
		Assert.NotNull(spine.Find("Hand_L/shield_wooden(Clone)"));
	}

	[Fact]
	public void TheGateStartsClosedTogglesWithSoundRevertsOnItsTimerAndWobblesBackClosed () {
		Course(67f, 3f);
		GameObject gate = GameObject.Find("Gate");
		GateControl control = gate.GetComponent<GateControl>();
		GameObject.Find("Level End").SetActive(false);
		// Before any frame the gate is closed: its collision object is active, close is playing
		// held at its end (normalizedTime 1) and the open particles are off.
		Assert.True(control.collision.activeSelf && gate.animation.IsPlaying("close") && !control.onOpenParticles.emit);
		Assert.Equal(1f, gate.animation["close"].normalizedTime);
		// Left alone it starts a wobble within 30 frames, which ends within 60 more and leaves
		// close at its end again.
		Assert.True(Until(() => gate.animation.IsPlaying("wobble"), 30));
		Assert.True(Until(() => !gate.animation.IsPlaying("wobble"), 60));
		Assert.True(gate.animation.IsPlaying("close"));
		Assert.Equal(1f, gate.animation["close"].normalizedTime);
		// With a one-second toggle timer, opening turns collision off and plays open with
		// particles and the gate open clip; collision is still off 55 frames later but back on by
		// 65, about one second at 60 frames a second.
		control.toggleTimerTime = 1f;
		gate.SendMessage("SetOnOff", true);
		Assert.False(control.collision.activeSelf);
		Assert.True(gate.animation.IsPlaying("open") && control.onOpenParticles.emit);
		Assert.Contains("gate open", Playing);
		Step(55);
		Assert.False(control.collision.activeSelf);
		Step(10);
		Assert.True(control.collision.activeSelf);
		// ToggleOnOff opens the closed gate again at once.
		gate.SendMessage("ToggleOnOff");
		Assert.False(control.collision.activeSelf);
	}

	[Fact]
	public void DirectorBankControllersAndAmbientPlayersPlayAsSet () {
		Course(27f);
		Step();
		GameObject knight = Knight;
		knight.SetActive(false);
		AudioClip beep = Clip("beep", 5f);
		// A plain one-shot lands on a director channel at volume 1 and priority 128.
		Director.PlayOneShot(beep);
		AudioSource channel = Director.GetComponents<AudioSource>().First(s => s.clip == beep);
		Assert.True(channel.isPlaying && channel.volume == 1f && channel.priority == 128);
		// With sound off, ToggleSound stops the playing channel, and a one-shot played meanwhile
		// gets no channel at all.
		InventoryManager.Instance.SetSoundOn(false);
		Director.ToggleSound();
		Assert.False(channel.isPlaying);
		Director.PlayOneShot(Clip("muted", 5f));
		Assert.DoesNotContain("muted", Director.GetComponents<AudioSource>().Select(s => s.clip?.name));
		// The ambient object is built while inactive, so its AmbientAudioPlayer has its clips and
		// loop before it is enabled; with sound off it must stay silent for three frames.
		GameObject ambient = new GameObject("Ambient");
		ambient.SetActive(false);
		ambient.AddComponent<AudioSource>();
		AmbientAudioPlayer player = ambient.AddComponent<AmbientAudioPlayer>();
		player.clips = new[] { Clip("wind", 20f) };
		player.loop = true;
		ambient.SetActive(true);
		Assert.False(Until(() => ambient.audio.isPlaying, 3));
		// Turning sound on and calling ToggleSound lets both the stopped channel and the ambient
		// source play again after one frame.
		InventoryManager.Instance.SetSoundOn(true);
		Director.ToggleSound();
		Step();
		Assert.True(channel.isPlaying && ambient.audio.isPlaying);
		// The birds' AudioSource is set to volume 0.5 and priority 64 before the player is added;
		// one frame later a chirp or tweet plays on a director channel with exactly that volume
		// and priority.
		GameObject birds = new GameObject("Birds");
		birds.AddComponent<AudioSource>().volume = 0.5f;
		birds.audio.priority = 64;
		AmbientAudioPlayer chirps = birds.AddComponent<AmbientAudioPlayer>();
		chirps.clips = new[] { Clip("chirp", 0.5f), Clip("tweet", 0.5f) };
		Step();
		AudioSource chirp = Director.GetComponents<AudioSource>().First(s => s.isPlaying && (s.clip.name == "chirp" || s.clip.name == "tweet"));
		Assert.True(chirp.volume == 0.5f && chirp.priority == 64);
		AudioClip hum = Clip("hum", 2f);
		// Two looping controllers share one clip, 3 and 8 to the right of the knight: only the
		// nearer plays; fading it out over 70 frames stops it at volume 0 and lets the far one
		// play, and fading it back in reverses both.
		AudioController near = LoopingSource(knight.transform.position + Vector3.right * 3f, hum), far = LoopingSource(knight.transform.position + Vector3.right * 8f, hum);
		Step(2);
		Assert.True(near.source.isPlaying && !far.source.isPlaying);
		near.FadeOut();
		Step(70);
		Assert.True(!near.source.isPlaying && near.source.volume == 0f && far.source.isPlaying);
		near.FadeIn();
		Step(70);
		Assert.True(near.source.isPlaying && near.source.volume == 1f && !far.source.isPlaying);
	}

	/// <summary>
	/// Built inactive so the controller's source, looping clip and maxDistance 20 are set before it
	/// is enabled; 20 is past both distances used, 3 and 8.
	/// </summary>
	static AudioController LoopingSource (Vector3 position, AudioClip hum) {
		GameObject go = new GameObject("Hum");
		go.SetActive(false);
		go.transform.position = position;
		AudioController controller = go.AddComponent<AudioController>();
		controller.source = go.AddComponent<AudioSource>();
		controller.source.clip = hum;
		controller.source.loop = true;
		controller.source.maxDistance = 20f;
		go.SetActive(true);
		return controller;
	}

	[Fact]
	public void AnimationToggleStartsAndStopsItsAnimation () {
		// Needs no course, only an object with an Animation holding glow and an AnimationToggle:
		// SetOnOff true plays glow, each ToggleOnOff flips playing off and on, and SetOnOff false
		// stops it.
		TestSupport.Fresh();
		GameObject lamp = new GameObject("Lamp");
		lamp.AddComponent<Animation>().AddClip(new AnimationClip { name = "glow", length = 1f }, "glow");
		lamp.AddComponent<AnimationToggle>();
		lamp.SendMessage("SetOnOff", true);
		Assert.True(lamp.animation.IsPlaying("glow"));
		lamp.SendMessage("ToggleOnOff");
		Assert.False(lamp.animation.isPlaying);
		lamp.SendMessage("ToggleOnOff");
		Assert.True(lamp.animation.isPlaying);
		lamp.SendMessage("SetOnOff", false);
		Assert.False(lamp.animation.isPlaying);
	}

	[Fact]
	public void GroundIsAcceptedWithin60DegreesTheHigherRayWinsAndWallsMustFaceTheRay () {
		// For each angle a fresh course puts a 20-wide incline at x 200 below the knight, which
		// starts at height 6: within 90 frames the knight must be grounded on 55 degrees and never
		// on 65.
		foreach (float angle in new[] { 55f, 65f }) {
			Course(200f, 6f);
			Scenes.CourseBox("Incline", new Vector3(200f, 0f, 0f), new Vector3(20f, 1f, 4f), (int)Constants.Layers.SolidToPlayer, angle);
			Assert.Equal(angle < 60f, Until(() => Motion.Grounded, 90));
		}
		// From x 38.5 the knight must pass 39.55 within 30 frames while still short of 39.7 and
		// moving upward.
		Course(38.5f);
		Assert.True(Until(() => Position.x > 39.55f, 30));
		Assert.True(Position.x < 39.7f && Knight.rigidbody.velocity.y > 0f);
		// A flat floor from x 195 to 225 and a wall 1 wide and 6 high at x 205 leaning by the
		// angle: after 60 frames the knight faces left with the 20-degree wall and not with the
		// 30-degree one.
		foreach (float angle in new[] { 20f, 30f }) {
			Course(200f);
			Scenes.CourseBox("Floor", new Vector3(210f, -1f, 0f), new Vector3(30f, 2f, 4f), (int)Constants.Layers.SolidToPlayer, 0f);
			Scenes.CourseBox("Leaning Wall", new Vector3(205f, 2f, 0f), new Vector3(1f, 6f, 4f), (int)Constants.Layers.SolidToPlayer, angle);
			Step(60);
			Assert.Equal(angle < 25f, Knight.transform.right.x < 0f);
		}
	}

	[Fact]
	public void AWallAheadInTheAirGivesAWallJumpAwayFromIt () {
		// From x 67, y 3 a jump must carry the knight past 70.6 within 60 frames; a second jump
		// there must, 10 frames later, leave it facing left, not wall sliding, moving left faster
		// than 1 and below 71.2.
		Course(67f, 3f);
		Step();
		Press(KeyCode.Space);
		Assert.True(Until(() => Position.x > 70.6f, 60));
		Press(KeyCode.Space);
		Step(10);
		Assert.True(Knight.transform.right.x < -0.99f);
		Assert.NotEqual(KnightMotion.MovementStyle.WallSlide, Motion.Style);
		Assert.True(Knight.rigidbody.velocity.x < -1f && Position.x < 71.2f, "moved away from the wall: " + Position);
	}

	[Fact]
	public void DoubleJumpWaitsForItsDelayAndTheSwordCountsOnlyThroughItsVolume () {
		Course(27f);
		// With a 0.2-second activation delay, a second Space right after the first does not double
		// jump; after 10 more frames a third press does.
		Motion.doubleJumpActivationDelay = 0.2f;
		Step(5);
		Press(KeyCode.Space);
		Press(KeyCode.Space);
		Assert.False(Motion.DoubleJumped);
		Step(10);
		Press(KeyCode.Space);
		Assert.True(Motion.DoubleJumped);

		// Run once with the sword volume's collider on and once with it off, with a 0.6-second
		// sword: the attack is still Sword 33 frames after X and None 4 frames later, around the
		// 36 frames of 0.6 s; the knight survives both runs, but its life rises above 3 only with
		// the collider on.
		foreach (bool throughVolume in new[] { true, false }) {
			Course(54f, 3f);
			Inventory.initialLifeTime = 3f;
			Motion.swordDuration = 0.6f;
			if (!throughVolume) Motion.swordVolume.GetComponent<Collider>().enabled = false;
			Step(2);
			Press(KeyCode.X);
			Step(33);
			Assert.Equal(KnightMotion.AttackType.Sword, Motion.Attack);
			Step(4);
			Assert.Equal(KnightMotion.AttackType.None, Motion.Attack);
			Assert.NotEqual(KnightMotion.MovementStyle.Death, Motion.Style);
			Assert.Equal(throughVolume, Inventory.RemainingLife > 3f);
		}
	}

	[Fact]
	public void TheClockIsCappedAndCanDepleteAgainAfterAnAction () {
		Course(27f);
		// Half a second of life capped at three: the clock reaches 0 within 40 frames and
		// TimeDepleted is counted once, but TimeOver is only set on the following frame.
		Inventory.initialLifeTime = 0.5f;
		Inventory.maxLifetime = 3f;
		Step();
		CountDepleted();
		Assert.True(Until(() => Inventory.RemainingLife == 0f, 40));
		Assert.True(depleted == 1 && !Inventory.TimeOver);
		Step();
		Assert.True(Inventory.TimeOver);
		// ActionSuccessful refills the clock to exactly the cap of 3; it then runs out again
		// within 200 frames, sending a second TimeDepleted.
		Knight.SendMessage("ActionSuccessful", Vector3.zero);
		Assert.Equal(3f, Inventory.RemainingLife);
		Assert.True(Until(() => Inventory.TimeOver, 200));
		Assert.Equal(2, depleted);
		// Once time is over, pressing Space counts a death.
		Press(KeyCode.Space);
		Assert.Equal(1, GameProgression.Instance.CurrentLevelDeaths);
	}

	[Fact]
	public void ChannelsAreStolenInOrderCollapsesKeepTheirWindowAnd3DFallsOff () {
		Course(27f);
		Step();
		GameObject knight = Knight;
		knight.SetActive(false);
		AudioChannelBank bank = Director.audioBank;
		// Fills all eight channels: short, 0.05 s long, plus long1 to long7 at priority 64 for
		// even i and 128 for odd; after 5 frames short has ended, so a takes its channel, b and c
		// find none, and d at 64 takes long1, the oldest at 128, giving the expected list in
		// channel order.
		bank.PlayOneShot(Clip("short", 0.05f), 1f, 128);
		for (int i = 1; i < 8; i++) bank.PlayOneShot(Clip("long" + i, 10f), 1f, i % 2 == 0 ? 64 : 128);
		Step(5);
		bank.PlayOneShot(Clip("a", 10f), 1f, 128);
		bank.PlayOneShot(Clip("b", 10f), 1f, 128);
		bank.PlayOneShot(Clip("c", 10f), 1f, 128);
		bank.PlayOneShot(Clip("d", 10f), 1f, 64);
		// lower numbers are more important: 128 takes nothing busy, 64 takes the oldest at 128
		Assert.Equal(new[] { "a", "d", "long2", "long3", "long4", "long5", "long6", "long7" }, Playing);

		// Three collapsing plays of one clip: the second, 5 frames after the first, takes its own
		// channel, but the third, 2 frames after the second, leaves the count at two.
		AudioClip thud = Clip("thud", 5f);
		foreach (AudioSource source in Director.GetComponents<AudioSource>()) source.Stop();
		Director.PlayOneShot(thud, true);
		Step(5);
		Director.PlayOneShot(thud, true);
		Step(2);
		Director.PlayOneShot(thud, true);
		Assert.Equal(2, Playing.Count(clip => clip == "thud"));

		// the sound is on from the start: a 3D one-shot 7 left of the knight (min 2, max 12) plays at half volume, panned left
		AudioSource far = new GameObject("Far").AddComponent<AudioSource>();
		// Half volume fits a linear fall-off: 7 lies (7 - 2) / (12 - 2) = 0.5 of the way from
		// minDistance to maxDistance, and 1 - 0.5 = 0.5.
		far.transform.position = knight.transform.position + Vector3.left * 7f;
		far.minDistance = 2f;
		far.maxDistance = 12f;
		Director.PlayOneShot3D(Clip("bell", 5f), far, false);
		Step();
		AudioSource bell = Director.GetComponents<AudioSource>().Single(s => s.isPlaying && s.clip.name == "bell");
		Assert.Equal((0.5f, -0.5f), (bell.volume, bell.pan));
		// With 0.8 as the volume, a point 1 to the right of the knight, inside minDistance, gives
		// the full 0.8 with no pan; one 13 to the right, past maxDistance 12, gives silence.
		foreach (var (offset, volume, pan) in new[] { (1f, 0.8f, 0f), (13f, 0f, 0f) }) {
			Director.Fake3DSound(far, knight.transform.position + Vector3.right * offset, 0.8f);
			Assert.Equal(volume, far.volume, 4);
			Assert.Equal(pan, far.pan, 4);
		}
		// a plain sound that takes the bell's channel is no longer panned as the bell
		foreach (AudioSource source in Director.GetComponents<AudioSource>()) if (source != bell) source.Stop();
		// With only the bell still playing, the first seven horns fill the idle channels and the
		// eighth takes the bell's, so that channel must end with horn7 at volume 1 and no pan.
		for (int i = 0; i < 8; i++) bank.PlayOneShot(Clip("horn" + i, 10f), 1f, 0);
		Step();
		Assert.Equal(("horn7", 1f, 0f), (bell.clip.name, bell.volume, bell.pan));
	}

	[Fact]
	public void FallsAreClampedTheWallSlideLoopsItsSoundAndAHighFallLandsHard () {
		Course(67f, 3f);
		Step();
		// Dropped from height 10 beside the wall at x 70, the knight wall slides within 30 frames;
		// the loop is not yet playing 3 frames later, but after 100 more the fall is held at
		// exactly -3 and wall slide loop plays, stopping within 30 frames of landing.
		Knight.transform.position = new Vector3(70f, 10f, 0f);
		AudioSource loop = Knight.GetComponent<AudioMixer>().Source;
		Assert.True(Until(() => Motion.Style == KnightMotion.MovementStyle.WallSlide, 30));
		Step(3);
		Assert.False(loop.isPlaying);
		Step(100);
		Assert.Equal(-3f, Knight.rigidbody.velocity.y);
		Assert.True(loop.isPlaying && loop.clip.name == "wall slide loop");
		Assert.True(Until(() => Motion.Grounded, 200));
		Assert.True(Until(() => !loop.isPlaying, 30));
		Course(67f, 3f);
		Step();
		// Run again with the effect unset; the AudioMixer source must still start within 150
		// frames.
		Knight.GetComponent<KnightAnimation>().wallSlideEffect = null;   // an unassigned effect is allowed
		Knight.transform.position = new Vector3(70f, 10f, 0f);
		Assert.True(Until(() => Knight.GetComponent<AudioMixer>().Source.isPlaying, 150));

		// From x -6 lifted to height 30, after 120 frames the fall speed is capped at exactly -15,
		// and the landing plays landHard, not landSoft.
		Course(-6f);
		Step(5);
		Knight.transform.position = new Vector3(Position.x, 30f, 0f);
		Step(120);
		Assert.Equal(-15f, Knight.rigidbody.velocity.y);
		Assert.True(Until(() => Motion.Grounded, 120));
		Assert.True(Clips.IsPlaying("landHard") && !Clips.IsPlaying("landSoft"));
	}

	[Fact]
	public void WaterFallsThenResetsKillInstantlyResetsAtOnceAndTheLevelEndPlaysVictory () {
		// From x -13, y 3 the knight dies within 60 frames with splash playing and no hit clip;
		// the death is counted between 50 and 70 frames later.
		Course(-13f, 3f);
		Assert.True(Until(() => Motion.Style == KnightMotion.MovementStyle.Death, 60));
		Assert.Contains("splash", Playing);
		Assert.DoesNotContain("hit", Playing);
		Step(50);
		Assert.Equal(0, GameProgression.Instance.CurrentLevelDeaths);
		Assert.True(Until(() => GameProgression.Instance.CurrentLevelDeaths == 1, 20));

		Course(27f);
		// A KillInstantly volume at x 30, just ahead of the start at 27: the death is counted
		// within 30 frames and a load begins.
		Scenes.CourseHit("Spikes", new Vector3(30f, 1f, 0f), new Vector3(1f, 2f, 1f), HitRecord.HitType.KillInstantly);
		Assert.True(Until(() => GameProgression.Instance.CurrentLevelDeaths == 1, 30));
		Assert.True(GameProgression.Instance.LoadInProgress());

		Course(27f);
		Step();
		// Put at Level End after one frame, the knight plays victory and no longer run 30 frames
		// later.
		Knight.transform.position = GameObject.Find("Level End").transform.position;
		Step(30);
		Assert.True(Clips.IsPlaying("victory") && !Clips.IsPlaying("run"));
	}
}
