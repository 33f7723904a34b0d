// Stand-in for Unity's ParticleSystem (engine not available here): play state over time and module settings; no particles are simulated.
using System;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		enum State { Stopped, Playing, Paused }
		State state;
		bool awaitingAwake;
		float awakeAt, t0, pausedAt;
		int emitted;
		float m_Duration = 5f, m_Radius = 1f;
		/// <summary>
		/// Looping and play-on-awake stay true here because nothing sets them, unlike Unity, where
		/// MainModule.loop and playOnAwake can turn them off.
		/// </summary>
		bool m_Loop = true, m_PlayOnAwake = true;
		MinMaxCurve m_Lifetime = 5f, m_Speed = 5f, m_Size = 1f, m_Rate = 10f;
		Burst[] m_Bursts = new Burst[0];

		// A system plays on awake once its object is live and active (seen lazily, from the time it was made).
		internal override void OnAttached() { awaitingAwake = true; awakeAt = Time.time; state = State.Stopped; emitted = 0; }
		void Sync()
		{
			if (awaitingAwake && !go.isAsset && go.activeInHierarchy)
			{
				awaitingAwake = false;
				if (m_PlayOnAwake) { state = State.Playing; t0 = awakeAt; }
			}
			if (state == State.Playing && !m_Loop && Time.time - t0 >= m_Duration) state = State.Stopped;
		}
		ParticleSystem[] Family(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }

		public bool isPlaying { get { Sync(); return state == State.Playing; } }
		public bool isStopped { get { Sync(); return state == State.Stopped; } }

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Family(withChildren))
			{
				ps.Sync();
				if (ps.state == State.Paused) ps.t0 = Time.time - ps.pausedAt;
				else if (ps.state == State.Stopped) ps.t0 = Time.time;
				ps.state = State.Playing;
			}
		}
		public void Stop(bool withChildren = true) { foreach (ParticleSystem ps in Family(withChildren)) { ps.Sync(); ps.state = State.Stopped; } }
		public void Pause(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Family(withChildren))
			{
				ps.Sync();
				ps.pausedAt = ps.state == State.Playing ? Time.time - ps.t0 : ps.state == State.Paused ? ps.pausedAt : 0f;
				ps.state = State.Paused;
			}
		}
		public void Clear(bool withChildren = true) { foreach (ParticleSystem ps in Family(withChildren)) ps.emitted = 0; }
		// Fast-forwards by t and leaves the system paused there.
		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
			foreach (ParticleSystem ps in Family(withChildren))
			{
				ps.Sync();
				float at = (restart || ps.state == State.Stopped ? 0f : ps.state == State.Playing ? Time.time - ps.t0 : ps.pausedAt) + t;
				ps.pausedAt = at;
				ps.state = !ps.m_Loop && at >= ps.m_Duration ? State.Stopped : State.Paused;
			}
		}
		/// <summary>
		/// Emit only adds to a counter, unlike Unity, which spawns count particles at once.
		/// </summary>
		public void Emit(int count) { emitted += count; }

		public float duration { get { return m_Duration; } }
		public float startLifetime { get { return m_Lifetime.constant; } set { m_Lifetime = value; } }
		public float startSpeed { get { return m_Speed.constant; } }

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public ShapeModule shape { get { return new ShapeModule(this); } }

		public struct MainModule
		{
			readonly ParticleSystem ps;
			internal MainModule(ParticleSystem ps) { this.ps = ps; }
			public float duration { get { return ps.m_Duration; } set { ps.m_Duration = value; } }
			public MinMaxCurve startLifetime { get { return ps.m_Lifetime; } set { ps.m_Lifetime = value; } }
			public MinMaxCurve startSpeed { get { return ps.m_Speed; } set { ps.m_Speed = value; } }
			public MinMaxCurve startSize { get { return ps.m_Size; } set { ps.m_Size = value; } }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem ps;
			internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
			public MinMaxCurve rateOverTime { get { return ps.m_Rate; } set { ps.m_Rate = value; } }
			public MinMaxCurve rate { get { return ps.m_Rate; } set { ps.m_Rate = value; } }
			public int burstCount { get { return ps.m_Bursts.Length; } }
			public void SetBursts(Burst[] bursts) { ps.m_Bursts = (Burst[])bursts.Clone(); }
			public int GetBursts(Burst[] bursts)
			{
				int n = Math.Min(bursts.Length, ps.m_Bursts.Length);
				Array.Copy(ps.m_Bursts, bursts, n);
				return n;
			}
		}

		public struct ShapeModule
		{
			readonly ParticleSystem ps;
			internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
			public float radius { get { return ps.m_Radius; } set { ps.m_Radius = value; } }
		}

		public struct Burst
		{
			/// <summary>
			/// The count argument is ignored and no count is kept, unlike Unity, whose Burst stores
			/// it.
			/// </summary>
			public Burst(float time, short count) { this.time = time; }
			public float time { get; set; }
		}

		public struct MinMaxCurve
		{
			public MinMaxCurve(float constant) { constantMin = 0f; constantMax = constant; }
			public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }
			public float constantMin { get; set; }
			public float constantMax { get; set; }
			public float constant { get { return constantMax; } set { constantMax = value; } }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}
	}
}
