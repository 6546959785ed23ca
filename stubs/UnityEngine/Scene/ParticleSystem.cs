// Stand-in for UnityEngine's ParticleSystem: a state holder (playing or not, particles emitted); nothing moves. Each
// emission is printed to standard output ("particles: <object> emits <count> at <position>").
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		// Play On Awake is Unity's default, so a system plays from the start.
		public bool isPlaying { get; private set; } = true;

		// The particles emitted so far (they are not simulated, so they do not die).
		public int particleCount { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Emit(int count)
		{
			particleCount += count;
			Console.WriteLine("particles: " + name + " emits " + count + " at " + transform.position);
		}
	}
}
