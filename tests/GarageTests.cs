using System.IO;
using UnityEngine;
using DriftHost;
using Xunit;

namespace DriftTests
{

public class GarageTests : EngineTest
{
	static string Run(params string[] lines)
	{
		var output = new StringWriter();
		var commands = new Commands(output);
		foreach (string line in lines)
			commands.Run(line);
		return output.ToString();
	}

	static string Boot(params string[] lines)
	{
		StartHost();
		return Run(lines);
	}

	/// <summary>In the garage a preset is switched, an affordable engine bought and a dear one refused, the
	/// differential raised on the pad, the part switched; leaving saves, and a restarted host finds them on the car and in the next race's baked car.</summary>
	[Fact]
	public void GarageBuysAffordableEngineRefusesDearOneAndKeepsIt()
	{
		string text = Boot("connect pad", "key Space", "frames 300", "click Garage", "click PresetNext", "click Performance", "click Engine", "click EngineNext", "click Buy",
			"garage car", "click EngineNext", "show", "click EnginePrevious", "click Differential", "axis CameraVertical 1", "frames 30", "axis CameraVertical 0",
			"click PerformanceBack", "garage part next", "click Back", "garage car");
		Assert.Contains("car: preset 1,", text);
		Assert.Contains("engine sport engine (222 HP)", text);
		// The spec read-outs follow the engine shown: the dear one's power and torque.
		Assert.Contains("text CarName: DEFAULT CAR – RACE ENGINE", text);
		Assert.Contains("text HP: 262,9", text);
		Assert.Contains("text Nm: 401,3", text);
		Assert.Contains("text TooExpensive: too expensive", text);
		EngineHost.Reset();
		text = Boot("key Space", "frames 300", "click Garage", "garage car");
		Assert.Contains("car: preset 1, part wing spoiler, paint white paint, engine sport engine", text);
		Assert.Contains("diff 4.90", text);
		// The next race's baked car carries the bought engine and the raised differential.
		Run("click Back", "click Play", "click Start");
		StepUntilScene("Parking Area", 900);
		Gameplay.Player player = Gameplay.GameplayController.MapPlayer(0);
		Assert.Equal("sport engine", player.currentCarLevelID);
		Assert.Equal(4.9f, player.playerCar.vehicleControler.GetComponent<VPVehicleController>().differential.gearRatio, 2);
	}

	/// <summary>The main camera glides from the menu view to the garage's as the garage opens, its flash fading; there the pad's
	/// camera axes orbit the garage view around the car and its zoom buttons move it away.</summary>
	[Fact]
	public void CameraGlidesIntoTheGarageAndOrbitsOnThePad()
	{
		Boot("connect pad", "key Space", "frames 300");
		Transform camera = Object.FindObjectOfType<CameraFlowSystem.CameraFlowController>().transform, garage = CameraFlowSystem.Functionality.SceneCameras.GetCamera("garage").transform;
		Vector3 menu = camera.position;
		Run("click Garage", "frames 3");
		Vector3 early = camera.position;
		Light flash = Object.FindObjectOfType<CameraFlash>().GetComponent<Light>();
		Assert.True(flash.intensity > 0.02f, flash.intensity.ToString());
		Assert.True(Vector3.Distance(early, menu) > 0.1f && Vector3.Distance(early, garage.position) > 3f, early.ToString());
		Run("frames 200");
		Assert.True(Vector3.Distance(camera.position, garage.position) < Vector3.Distance(early, garage.position) - 2f, camera.position.ToString());
		Assert.True(flash.intensity < 0.001f, flash.intensity.ToString());
		Vector3 target = garage.GetComponent<CameraFlowSystem.CameraDolly>().cameraDollProperties.targetPosition, view = garage.position;
		Run("axis CameraHorizontal 1", "frames 30", "axis CameraHorizontal 0", "frames 100");
		Assert.True(Vector3.Distance(garage.position, view) > 0.5f, garage.position.ToString());
		Assert.Equal(Vector3.Distance(view, target), Vector3.Distance(garage.position, target), 1);
		Assert.True(Vector3.Distance(camera.position, garage.position) < 1f, camera.position.ToString());
		// The zoom buttons move the view away from the car until the zoom's limit (it coasts a little past it) and widen the lens.
		float fieldOfView = Camera.main.fieldOfView;
		Run("axis UIZoomOut 1", "frames 600", "axis UIZoomOut 0", "frames 100");
		Assert.InRange(Vector3.Distance(garage.position, target), 10f, 11f);
		Assert.True(Camera.main.fieldOfView > fieldOfView, Camera.main.fieldOfView.ToString());
	}

	/// <summary>The pad's slider axis sets the rear camber and height in the suspension panel; leaving saves them,
	/// and the panel opened again after a restart starts from them.</summary>
	[Fact]
	public void SuspensionPanelSetsCamberAndHeightAndKeepsThem()
	{
		Boot("connect pad", "key Space", "frames 300", "click Garage", "click Suspension", "click Camber", "axis HorizontalSlider 1", "frames 30", "axis HorizontalSlider 0",
			"click Height", "axis HorizontalSlider -1", "frames 20", "axis HorizontalSlider 0", "click SuspensionBack", "click Back");
		EngineHost.Reset();
		Assert.Contains("car: camber 0.00/0.30, height 0.50/0.30", Boot("key Space", "frames 300", "click Garage", "click Suspension", "garage car"));
	}

	/// <summary>The paints panel's socket list, the spoiler's two sockets and the body's, picks a socket from its
	/// row and its next paint; leaving saves them.</summary>
	[Fact]
	public void PaintsPanelPaintsTheSpoilerStandAndTheBodyAndKeepsThem()
	{
		string shown = Boot("key Space", "frames 300", "click Garage", "click Paints", "click PaintSlotNext", "show", "click Socket 2", "click PaintNext",
			"click Socket 3", "click PaintNext", "click PaintsBack", "click Back");
		Assert.Contains("text Name: SPOILER PAINT\n      text Name: SPOILER STAND PAINT\n      text Name: PAINT", shown.Replace("\r", ""));
		EngineHost.Reset();
		Assert.Contains("paint red paint, engine stock engine (187 HP), spoiler paint white paint, spoiler stand paint red paint", Boot("key Space", "frames 300", "click Garage", "garage car"));
	}
}
}
