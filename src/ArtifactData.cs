using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

[Serializable]
public class ArtifactData
{
	[SerializeField]
	private List<Artifact> artifacts;


	public ArtifactData()
	{
		artifacts = new List<Artifact>();
		// List index equals the enum's int value, which Get relies on.
		foreach (Enums.Artifact artifact in Enum.GetValues(typeof(Enums.Artifact)))
			artifacts.Add(new Artifact(artifact));
	}


	public Artifact Get(Enums.Artifact type)
	{
		return artifacts[(int)type];
	}


	[Serializable]
	public class Artifact
	{
		public Enums.Artifact type;
		public int count;
		public bool badge;


		public Artifact(Enums.Artifact _type)
		{
			type = _type;
		}


		/// <summary>
		/// Multiplier, 1 while none is owned and 10% more per artifact owned. CHZ_STACK is the
		/// care drain rate, so it shrinks by the same factor instead.
		/// </summary>
		public float Effect
		{
			get
			{
				float effect = 1f + 0.1f * count;
				return type == Enums.Artifact.CHZ_STACK ? 1f / effect : effect;
			}
		}


		public string GetTitle()
		{
			return LocalizationManager.GetTermTranslation($"artifact_{((int)type):D3}_title");
		}


		/// <summary>
		/// {0} is Effect.
		/// </summary>
		public string GetDesc()
		{
			return string.Format(LocalizationManager.GetTermTranslation($"artifact_{((int)type):D3}_description"), Effect);
		}
	}
}
