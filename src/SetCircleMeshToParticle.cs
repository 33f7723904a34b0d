/*
 * On Awake, assigns a circle mesh to the ParticleSystemRenderer, picking one of two meshes by
 * circleMeshType.
 */
using UnityEngine;

public class SetCircleMeshToParticle : MonoBehaviour {
    public enum CircleMeshType {
		TransparentInside,
		TransparentOutside
	}

    public static Mesh explosionEffectorCircleMesh;
    public static Mesh TransparentOutsideCircleMesh;

    public CircleMeshType circleMeshType;

	void Awake () {
		SetCircleMeshToParticleSystem ();
	}

    /// <summary>
    /// Each mesh is static and built on first request with CircleMeshScript.MakeCircle, so all
    /// instances share one mesh per type. A destroyed mesh compares equal to null under Unity's
    /// rules and is rebuilt.
    /// </summary>
    public void SetCircleMeshToParticleSystem () {
        Mesh mesh = null;
        switch (circleMeshType) {
            case CircleMeshType.TransparentInside:
				if (explosionEffectorCircleMesh == null) {
					explosionEffectorCircleMesh = CircleMeshScript.MakeCircle (60, 1f, 0f, 1f, false, true);
				}
                mesh = explosionEffectorCircleMesh;
                break;
			case CircleMeshType.TransparentOutside:
				if (TransparentOutsideCircleMesh == null) {
					TransparentOutsideCircleMesh = CircleMeshScript.MakeCircle (60, 1f, 1f, 0f, false, true);
				}
				mesh = TransparentOutsideCircleMesh;
				break;
            default:
                // Any other enum value throws.
                throw new System.NotImplementedException ("circleMeshType: " + circleMeshType);
        }

        ParticleSystemRenderer particleRenderer = GetComponent<ParticleSystemRenderer>();
		particleRenderer.mesh = mesh;
    }
}
