/*
 * Sets up a melee ability from bare GameObjects, without the menu. The pieces are a main camera, a
 * hit box prefab with a box collider and ColliderQuery, and invoker and target capsules. After
 * Start, aiming toward the target must leave only the target in the query, and the action must
 * deal its 7 damage exactly once. Aiming away must find nothing, and the action must return false.
 * The constructor creates the temporary folder and resets the host; Dispose resets it again and
 * deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class MeleeTests : IDisposable
    {
        readonly string m_Folder;

        public MeleeTests()
        {
            m_Folder = Path.Combine(Path.GetTempPath(), "meleetest-" + Guid.NewGuid().ToString("N"));
            // The folder is created before the host is reset on it.
            Directory.CreateDirectory(m_Folder);
            EngineHost.Reset(m_Folder);
        }

        public void Dispose()
        {
            EngineHost.Reset(m_Folder);
            Directory.Delete(m_Folder, true);
        }

        /// <summary>
        /// Records every DamageData passed to its TakeDamage, so the test can count hits and read
        /// amounts.
        /// </summary>
        class DamageTaken : MonoBehaviour
        {
            public List<DamageData> m_Hits = new List<DamageData>();
            void TakeDamage(DamageData data) { m_Hits.Add(data); }
        }

        [Fact]
        public void MeleeReachesWhatStandsInItsHitBoxOnly()
        {
            GameObject camera = new GameObject("Main Camera");
            // Tagged MainCamera, so Camera.main resolves to it.
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();

            // The hit box reaches 2 units along its forward axis, from the invoker's centre.
            GameObject hitBox = EngineHost.NewPrefab("MeleeHitBoxRoot");
            GameObject box = new GameObject("MeleeHitBox");
            box.transform.SetParent(hitBox.transform, false);
            box.AddComponent<MeshRenderer>();
            BoxCollider boxCollider = box.AddComponent<BoxCollider>();
            // A centre of 1 with a length of 2 along z spans local z 0 to 2, starting at the root
            // and reaching forward.
            boxCollider.center = new Vector3(0f, 0f, 1f);
            boxCollider.size = new Vector3(1f, 1f, 2f);
            box.AddComponent<ColliderQuery>();

            GameObject invoker = new GameObject("Invoker");
            invoker.transform.position = new Vector3(10f, 5f, 0f);
            invoker.AddComponent<CapsuleCollider>();
            invoker.AddComponent<NetworkCharacterView>();
            GameObject target = new GameObject("Target");
            // 1.5 units to the right of the invoker, within the 2-unit reach.
            target.transform.position = new Vector3(11.5f, 5f, 0f);
            target.AddComponent<CapsuleCollider>();
            DamageTaken damage = target.AddComponent<DamageTaken>();

            Melee melee = new GameObject("Melee").AddComponent<Melee>();
            melee.m_HitBox = hitBox;
            melee.m_ValidTargetReticule = EngineHost.NewPrefab("Valid");
            melee.m_InvalidTargetReticule = EngineHost.NewPrefab("Invalid");
            melee.m_ContactParticles = EngineHost.NewPrefab("Contact");
            melee.m_Damage = 7;
            melee.SetInvoker(invoker.transform);
            melee.Start();
            // The query is looked up under the invoker, where it sits after Start.
            ColliderQuery query = invoker.GetComponentInChildren<ColliderQuery>();

            melee.Aim(Vector3.right, 1f);
            // Aimed right, the query holds the target and nothing else; the invoker's own capsule
            // is not among its objects.
            Assert.Equal(new[] { target }, query.GetGameObjects());
            Assert.True(melee.TakeAction(Vector3.right, 1f, true));
            Assert.Equal(7f, Assert.Single(damage.m_Hits).m_DamageAmount);

            melee.Aim(Vector3.left, 1f);
            Assert.Equal(0, query.GetTouchCount());
            // Aimed left, nothing is touched, and TakeAction reports that it did not act.
            Assert.False(melee.TakeAction(Vector3.left, 1f, true));
        }
    }
}
