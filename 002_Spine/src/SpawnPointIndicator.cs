/*
 * MonoBehaviour pairing a TextMesh label with a SpawnPoint stored privately through
 * associate_spawn_point.
 */
using UnityEngine;

	public class SpawnPointIndicator : MonoBehaviour
	{
        public TextMesh myText;
        private SpawnPoint _spawnPoint;
        private void associate_spawn_point(SpawnPoint p)
        { 
            _spawnPoint = p;
        }
	}
