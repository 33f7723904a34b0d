/*
 * Only holds inspector-assigned references to six rocket body pieces and an explosion centre; it
 * has no behaviour.
 */
using UnityEngine;

public class RocketBodyPiecesScript : MonoBehaviour {

	public GameObject rocketBodyPiece1;
	public GameObject rocketBodyPiece2;
	public GameObject rocketBodyPiece3;
	public GameObject rocketBodyPiece4;
	public GameObject rocketBodyPiece5;
	public GameObject rocketBodyPiece6;
	public GameObject centerOfExplosion;
}
