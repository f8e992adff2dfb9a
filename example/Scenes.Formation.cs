// The formations' part of StageCommon: the nodes the slaves follow (Node<n> tagged Formation0..8, the circle's
// nodes riding on the Cluster0-tagged ClusterPos<n> ring slots) under FormationRoot, and the ring's explanations,
// names and key links on FormationChanger's logos; and the formation info scene (FormationInfo) with its panels.
using System;
using UnityEngine;

public static partial class Scenes
{
	const int NodeCount = 33;   // FormationController.cluster0_num: the ring lays out at most 33 slots

	static partial void CommonFormation(GameObject root, GameObject player, GameObject ui)
	{
		var formationRoot = root.transform.Find("FormationRoot").gameObject;
		for (int f = 0; f < 9; f++) {
			var group = Kit.Obj("Formation" + f, formationRoot);
			for (int i = 0; i < NodeCount; i++) {
				var parent = f == 0 ? Kit.Obj("ClusterPos" + i, group, "Cluster0") : group;
				Vector3 p = NodePosition(f, i);
				Kit.Obj("Node" + i, parent, "Formation" + f).At(p.x, 0f, p.z);
			}
		}
		var flc = ui.transform.Find("FormationChanger").GetComponent<FormationLogoController>();
		var logos = flc.logoInformation;
		for (int i = 0; i < logos.Length; i++) {
			var logo = logos[i];
			logo.explanationObject = Faded("formation_explanation_" + i, flc.gameObject, -5f);
			logo.formationNameObject = Faded("formation_name_" + i, flc.gameObject, 5f);
			LinkLogo(flc, i);
		}
	}

	// The formation info screen, a scene of its own (TrialStage2's shifter loads it): FormationInfoController
	// keeps the panels of the formations the kept StageCommon's player has reached and selects the first.
	// (Inside StageCommon it would wake at the boot's SetActiveRecursively(true), before the player has a level.)
	static partial void RegisterFormation() { Add("FormationInfo", BuildFormationInfo); }

	static void BuildFormationInfo()
	{
		var screen = Kit.Obj("FormationInfo");
		screen.Add<Camera>();
		screen.Add<UICamera>();
		screen.Add<UISelectController>();
		var panels = new GameObject[9];
		UIButtonKeys last = null;
		for (int i = 0; i < panels.Length; i++) {
			panels[i] = Shown(Kit.Obj("formation_info_" + i, screen).At(-4f + i, 0f, 0f));
			var keys = panels[i].Add<UIButtonKeys>();
			if (last != null) Link(last, keys, true);
			last = keys;
		}
		screen.Add<FormationInfoController>().formationInfos = panels;
	}

	// Where node i of formation f stands, around the player (+z ahead).
	static Vector3 NodePosition(int f, int i)
	{
		int row = i / 5, col = i % 5 - 2, side = i % 2 == 0 ? 1 : -1, k = i / 2 + 1;
		switch (f) {
		case 1: return new Vector3(col * 1.5f, 0f, 6f - row * 1.5f);                              // fish scales: a block ahead
		case 2: return new Vector3(side * k * 1.5f, 0f, 2f + k * 1f);                              // crane wing: a V open ahead
		case 3: return new Vector3(i * 1.2f, 0f, 2f + i * 1.2f);                                   // echelon: a slant
		case 4: { float a = (i - 16) * 5f * Mathf.Deg2Rad; return new Vector3(Mathf.Sin(a) * 8f, 0f, Mathf.Cos(a) * 8f); }   // crescent
		case 5: return new Vector3(side * k * 1.5f, 0f, 3f);                                       // single line abreast
		case 6: return new Vector3(side * (i / 4 + 1) * 1.5f, 0f, 3f + (i / 2 % 2) * 1.5f);       // double line
		case 7: return new Vector3(0f, 0f, -1.3f - i * 1.5f);                                       // long snake behind
		case 8: { float a = i * 40f * Mathf.Deg2Rad; float r = 2f + i * 0.3f; return new Vector3(Mathf.Cos(a) * r, 0f, Mathf.Sin(a) * r); }   // swirl
		default: return Vector3.zero;   // the circle's slots are placed by ChangeFormationCircle
		}
	}

	// An explanation or name panel: a sprite whose colour tween the ring plays (Play(bool), Reset).
	static GameObject Faded(string name, GameObject parent, float y)
	{
		var go = Sprite(name, parent).At(0f, y, 0f);
		var tween = go.Add<TweenColor>();
		tween.from = new Color(1f, 1f, 1f, 0f);
		tween.to = Color.white;
		tween.duration = 0.3f;
		tween.enabled = false;
		return go;
	}

	static readonly Vector2[] keyDirections = {
		new Vector2(-1, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(0, -1),
		new Vector2(-1, 1), new Vector2(-1, -1), new Vector2(1, 1), new Vector2(1, -1) };

	// The key links the inspector sets: for each of the eight directions, the nearest logo lying within 45
	// degrees of it; when that is the centre one, the direction leads to the cancel logo.
	static void LinkLogo(FormationLogoController flc, int from)
	{
		var info = flc.logoInformation[from];
		var next = new FormationStatus[8];
		var cancel = new bool[8];
		Vector2 here = flc.CalcPositionOfIndexedStatus(from);
		for (int d = 0; d < 8; d++) {
			next[d] = FormationStatus.NONE;
			float best = float.MaxValue;
			for (int to = 0; to < flc.logoInformation.Length; to++) {
				Vector2 v = flc.CalcPositionOfIndexedStatus(to) - here;
				Vector2 dir = keyDirections[d];
				float cos = (v.x * dir.x + v.y * dir.y) / (v.magnitude * dir.magnitude);
				if (to == from || cos < 0.7f || v.magnitude >= best) continue;
				best = v.magnitude;
				next[d] = flc.logoInformation[to].status;
				cancel[d] = to == flc.cancelLogoIndex;
			}
		}
		var n = info.nextLogosInfo = new FormationLogoInformation.NextLogosByInput();
		n.leftInputLogo = next[0]; n.rightInputLogo = next[1]; n.upInputLogo = next[2]; n.downInputLogo = next[3];
		n.leftupInputLogo = next[4]; n.leftdownInputLogo = next[5]; n.rightupInputLogo = next[6]; n.rightdownInputLogo = next[7];
		var c = info.cancelInputInfo = new FormationLogoInformation.InputsForCancelLogo();
		c.left = cancel[0]; c.right = cancel[1]; c.up = cancel[2]; c.down = cancel[3];
		c.leftUp = cancel[4]; c.leftDown = cancel[5]; c.rightUp = cancel[6]; c.rightDown = cancel[7];
	}
}
