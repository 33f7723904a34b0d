// Working replacement of the GIF recorder's members used by the game: frames from the camera, saved as an animated GIF.
using System;
using System.Collections.Generic;
using System.IO;
using Sdcb.SimdCodecs.Gif;
using UnityEngine;

namespace Moments
{
	public enum RecorderState { Recording, Paused, PreProcessing, WaitingToBeginRecord, WaitingToContinueRecord }

	public class Recorder : MonoBehaviour
	{
		public Queue<Color32[]> m_Frames = new Queue<Color32[]>();
		public float m_AbsoluteTime;
		public Action OnPreProcessingDone;
		public Action<int, float> OnFileSaveProgress;
		public Action<int, string> OnFileSaved;
		public RecorderState State { get; private set; } = RecorderState.Paused;

		int m_Width, m_Height, m_FramePerSecond, m_MaxFrameCount, m_Repeat, m_SaveId;
		float m_Time;
		GifRecordMode m_Mode;
		GifRecordScript m_Owner;
		RenderTexture m_Target;
		Texture2D m_Reader;

		// The larger side is the width in landscape, the height in portrait; width and height are used without autoAspect.
		public void Setup(bool autoAspect, int largerSide, int width, int height, int fps, int seconds, int repeat, int quality, GifRecordMode mode, GifRecordScript owner)
		{
			// quality is not used here; the real recorder uses it to set colour-quantisation
			// sampling.
			FlushMemory();
			float aspect = GetComponent<Camera>().aspect;
			m_Width = !autoAspect ? width : aspect >= 1f ? largerSide : Mathf.RoundToInt(largerSide * aspect);
			m_Height = !autoAspect ? height : aspect >= 1f ? Mathf.RoundToInt(largerSide / aspect) : largerSide;
			m_FramePerSecond = fps;
			m_MaxFrameCount = fps * seconds;
			m_Repeat = repeat;
			m_Mode = mode;
			m_Owner = owner;
			m_Target = new RenderTexture(m_Width, m_Height, 24);
			m_Reader = new Texture2D(m_Width, m_Height, TextureFormat.RGB24, false);
		}

		public void Record() { State = RecorderState.Recording; }
		public void ContinueRecord() { State = RecorderState.Recording; }
		public void SetWaitingToBeginRecord() { State = RecorderState.WaitingToBeginRecord; }
		public void SetWaitingToContinueRecord() { State = RecorderState.WaitingToContinueRecord; }

		public void FlushMemory()
		{
			if (State == RecorderState.PreProcessing) return;
			m_Frames.Clear();
			m_Time = m_AbsoluteTime = 0f;
			State = RecorderState.Paused;
		}

		public static string GenerateFileName() { return "GifCapture-" + DateTime.Now.ToString("yyyyMMddHHmmssffff"); }

		// One frame each 1/fps seconds of unscaled time; a continuous recording keeps only the last seconds.
		void OnPostRender()
		{
			if (State != RecorderState.Recording) return;
			m_Time += Time.unscaledDeltaTime;
			m_AbsoluteTime += Time.unscaledDeltaTime;
			float timePerFrame = 1f / m_FramePerSecond;
			if (m_Time >= timePerFrame)
			{
				m_Time -= timePerFrame;
				Camera cam = GetComponent<Camera>();
				RenderTexture target = cam.targetTexture, active = RenderTexture.active;
				cam.targetTexture = m_Target;
				cam.Render();
				cam.targetTexture = target;
				RenderTexture.active = m_Target;
				m_Reader.ReadPixels(new Rect(0, 0, m_Width, m_Height), 0, 0);
				RenderTexture.active = active;
				if (m_Frames.Count >= m_MaxFrameCount) m_Frames.Dequeue();
				m_Frames.Enqueue(m_Reader.GetPixels32());
				if (m_Mode == GifRecordMode.NonContinuous && m_Frames.Count >= m_MaxFrameCount)
				{
					State = RecorderState.Paused;
					if (m_Owner != null && GameController.instance.global.gifRecordAutomaticallyExport) m_Owner.Save();
				}
			}
		}

		// Pre-processing takes the frames out, as the recorder did; then they are written as <folder>/<fileName>.gif.
		public void Save(string folder, string fileName)
		{
			if (State == RecorderState.PreProcessing || m_Frames.Count == 0) return;
			// The frames are encoded and the file is written on the calling thread before Save
			// returns, so PreProcessing lasts only for this call. The real recorder encodes on a
			// worker thread and reports progress and the saved file from there.
			State = RecorderState.PreProcessing;
			var taken = new List<Color32[]>(m_Frames);
			m_Frames.Clear();
			State = RecorderState.Paused;
			if (OnPreProcessingDone != null) OnPreProcessingDone();
			int id = ++m_SaveId, w = m_Width, h = m_Height;
			var frames = new List<GifAnimationFrame>();
			TimeSpan delay = TimeSpan.FromSeconds(1.0 / m_FramePerSecond);
			foreach (Color32[] pixels in taken)
			{
				byte[] rgb = new byte[w * h * 3];
				for (int y = 0; y < h; y++)
					for (int x = 0; x < w; x++)
					{
						Color32 c = pixels[(h - 1 - y) * w + x];
						int o = (y * w + x) * 3;
						rgb[o] = c.r; rgb[o + 1] = c.g; rgb[o + 2] = c.b;
					}
				frames.Add(new GifAnimationFrame(rgb, delay));
				if (OnFileSaveProgress != null) OnFileSaveProgress(id, frames.Count / (taken.Count + 1f));
			}
			string path = Path.GetFullPath(Path.Combine(folder, fileName + ".gif"));
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, GifEncoder.EncodeAnimation(frames, w, h, 3, new GifEncodeOptions { LoopCount = m_Repeat }));
			if (OnFileSaveProgress != null) OnFileSaveProgress(id, 1f);
			if (OnFileSaved != null) OnFileSaved(id, path);
		}
	}
}
