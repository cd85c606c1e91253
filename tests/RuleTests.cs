/*
 * Checks the fixed numbers the gameplay rests on: how each new block's height follows the kinds of
 * the last two blocks, where checkpoints fall by summed weight, how medals scale with distance,
 * the angles and timings of flip warning and reset, and the car's centre of mass.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

// The rules that the gameplay rests on.
public class RuleTests {

	// Height change of a block by the kind before it: up, down or forward (flat or pit).
	static readonly Dictionary<string, float> steps = new Dictionary<string, float> {
		{ "uu", 0.5f }, { "ud", 0 }, { "uf", -0.5f },
		{ "du", 0 }, { "dd", -0.5f }, { "df", -1 },
		{ "fu", 1 }, { "fd", 0.5f }, { "ff", 0 }
	};

	[Fact]
	public void BlocksStepByKindFromPoolsAndCheckpointsFollowTheWeights() {
		Menu();
		Run("press Jump");
		// Tracking starts after a flat block at x 6 and height 0, with the first checkpoint due
		// once the weight reaches 27.
		float x = 6, y = 0, weight = 0, interval = 27;
		char previous = 'f';
		int checkpoints = 0;
		Until(() => {
			// The furthest active block other than dirt is read each frame; it must be exactly one
			// unit past the last one seen, so at most one block may appear per frame.
			GameObject block = Engine.Scene().Where(g => g.activeInHierarchy && g.GetComponent<Block>() && !g.name.StartsWith("Dirt"))
				.OrderBy(g => g.transform.position.x).LastOrDefault();
			if(block && block.transform.position.x > x) {
				char kind = block.name.StartsWith("Block225") ? 'u' : block.name.StartsWith("BlockDown") ? 'd' : 'f';
				Assert.Equal(x + 1, block.transform.position.x);
				x++;
				// The key is the previous kind then this one: an up block after a forward one, fu,
				// climbs 1.
				y += steps["" + previous + kind];
				Assert.Equal(y, block.transform.position.y);
				Assert.Contains(block.GetComponentsInChildren<Transform>(), t => t.gameObject.name == "Dirt(Clone)" && t.position.Equals(new Vector3(x, y - 0.5f)));
				// Each checkpoint resets the weight and makes the next interval 0.4 longer: 27,
				// then 27.4, then 27.8.
				weight += kind == 'u' ? 1.65f : kind == 'd' ? 0.5f : 0.9f;
				if(weight >= interval) {
					// The checkpoint sits on the block that reached the interval, 0.65 higher on a
					// forward block.
					Assert.Equal(new Vector3(x, kind == 'f' ? y + 0.65f : y), Find("Checkpoint(Clone)").transform.position);
					weight = 0;
					interval += 0.4f;
					checkpoints++;
				}
				previous = kind;
			}
			return checkpoints == 3;
		}, "Horizontal");
		foreach(string kind in new[] { "Block0", "Block225", "BlockPit", "BlockDown", "Dirt" }) {
			// Each pool must still hold exactly 11 clones after three checkpoints, so blocks are
			// reused rather than made anew.
			Assert.Equal(11, Engine.Scene().Count(g => g.name == kind + "(Clone)"));
		}
	}

	[Fact]
	public void MedalsScaleAndRecordsFollowTheDistance() {
		// 999 is one short of bronze at 1000 but, with no record before, is still stored as the
		// record.
		Score(999, 0);
		Assert.Null(Find("ScoreMedalImage"));
		Assert.Equal("bronze", Sprite("NextMedalImage"));
		Assert.Equal("1000", Text("PointBText"));
		Assert.Equal(999, PlayerPrefs.GetInt("Record Distance"));
		Assert.NotNull(Find("RecordPanel"));

		// Under a 3000 record, 2500 earns silver while the best shows gold; the record stays and
		// no record panel shows.
		Score(2500, 3000);
		Assert.Equal("silver", Sprite("ScoreMedalImage"));
		Assert.Equal("gold", Sprite("BestMedalImage"));
		Assert.Equal("diamond", Sprite("NextMedalImage"));
		Assert.Equal("", Text("NextMedalText"));
		Assert.Equal("4000", Text("PointBText"));
		Assert.Equal(3000, PlayerPrefs.GetInt("Record Distance"));
		Assert.Equal(1, PlayerPrefs.GetInt("Got Silver"));
		Assert.Null(Find("RecordPanel"));
		Assert.NotNull(Find("BestMarker"));

		// Diamonds count past 4000 per 1000: 6500 has passed 4000, 5000 and 6000, so x3, with x4
		// next at 7000.
		Score(6500, 0);
		Assert.Equal("diamond", Sprite("ScoreMedalImage"));
		Assert.Equal("x3", Text("ScoreMedalText"));
		Assert.Equal(1, PlayerPrefs.GetInt("Got Diamond3"));
		Assert.Equal("x4", Text("NextMedalText"));
		Assert.Equal("7000", Text("PointBText"));
		Assert.Null(Find("BestMarker"));
	}

	[Fact]
	public void FlipResetAndWarningKeepToTheirAnglesSpeedAndRecord() {
		Menu();
		Run("press Jump", "hold 2 Horizontal", "wait 1");
		Transform car = Find("Car").transform;
		car.rotation = Quaternion.Euler(new Vector3(0, 0, 79));
		Run("wait 0.1");
		Assert.NotNull(Find("WarningImage"));
		Run("wait 1.9");
		// At 251 degrees for 2 seconds no reset happens.
		car.rotation = Quaternion.Euler(new Vector3(0, 0, 251));
		Run("wait 2");
		Assert.Equal(0, GameController.ResetCount);
		car.rotation = Quaternion.Euler(new Vector3(0, 0, 100));
		// With the pedal held the warning is hidden; at 150 degrees it stays hidden 0.5 s without
		// the pedal, and the reset comes within 1.8 s.
		Run("hold 1 Horizontal");
		Assert.Null(Find("WarningImage"));
		car.rotation = Quaternion.Euler(new Vector3(0, 0, 150));
		Run("wait 0.5");
		Assert.Null(Find("WarningImage"));
		Run("wait 1.3");
		Assert.Equal(1, GameController.ResetCount);

		foreach(int record in new[] { 1200, 1201 }) {
			Menu();
			PlayerPrefs.SetInt("Record Distance", record);
			Run("press Jump");
			// WarningText must be in the scene, active or not, for a record of 1200 and absent for
			// 1201.
			Assert.Equal(record == 1200, Engine.Scene().Any(g => g.name == "WarningText"));
		}
	}

	[Fact]
	public void CentreOfMassIsTheMarkersPlace() {
		Menu();
		Assert.Equal(new Vector2(0.05f, -0.15f), Find("Car").rigidbody2D.centerOfMass);
	}
}
