/*
 * Asset created from the editor menu that holds a build date-time string.
 */
using UnityEngine;

namespace Assets.Scripts.Build 
{
    [CreateAssetMenu]
    public class BuildTimeStamp : ScriptableObject 
    {
        public string BuildDateTime;
    }
}
