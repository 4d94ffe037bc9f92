/*
 * Declares a Unity component with no fields or methods of its own.
 */
using UnityEngine;

namespace Assets.Scripts.DataMigration {
    public class DataMigrationManager : MonoBehaviour {
    }
}
