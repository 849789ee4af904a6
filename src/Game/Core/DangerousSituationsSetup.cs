/*
 * Builds a vertical list of DangerousSituationSetup rows inside backgroundPanel, one per
 * situation, cloned from a hidden template prefab, and sizes the panel to fit. Init replaces any
 * previous rows through Release. ApplyProbabilities forwards to every row and does nothing before
 * Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game.TrafficSimulator;

namespace Game.Core
{
    public class DangerousSituationsSetup : MonoBehaviour
    {
        public DangerousSituationSetup situationSetupPrefab;
        public RectTransform backgroundPanel;

        List<DangerousSituationSetup> setups;

        void Awake()
        {
            // The template stays inactive; each clone is activated in Init.
            this.situationSetupPrefab.gameObject.SetActive(false);
            this.backgroundPanel.sizeDelta = new Vector2(400, 50);
        }

        public void ApplyProbabilities()
        {
            if (setups != null)
            {
                for (int i = 0; i != setups.Count; i++)
                {
                    setups[i].ApplyProbability();
                }
            }
        }

        public void Init(List<DangerousSituation> dangerousSituations)
        {
            Release();
            setups = new List<DangerousSituationSetup>();
            // The height is 50 plus 40 per row: for example, 3 situations give a panel of 400 by
            // 170, with rows at y 0, −40 and −80.
            this.backgroundPanel.sizeDelta = new Vector2(400, dangerousSituations.Count * 40 + 50);
            for (int i = 0; i != dangerousSituations.Count; i++)
            {
                DangerousSituationSetup setup = Instantiate<DangerousSituationSetup>(this.situationSetupPrefab);
                // Passing false for worldPositionStays keeps the prefab's local layout under the
                // panel.
                setup.transform.SetParent(this.backgroundPanel.transform, false);
                setup.gameObject.SetActive(true);
                setup.gameObject.name = dangerousSituations[i].Type.ToString();
                setup.Init(dangerousSituations[i]);
                setup.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -40 * i);
                setups.Add(setup);
            }
        }

        public void Release()
        {
            if (setups != null)
            {
                for (int i = 0; i != setups.Count; i++)
                {
                    setups[i].Release();
                    // Each row's Release runs before its object is destroyed; setups is then
                    // nulled so that Update and ApplyProbabilities skip it.
                    Destroy(setups[i].gameObject);
                }
                setups = null;
            }
            this.backgroundPanel.sizeDelta = new Vector2(400, 50);
        }

        void Update()
        {
            if (setups != null)
            {
                // Re-applies the same height formula every frame while rows exist.
                this.backgroundPanel.sizeDelta = new Vector2(400, setups.Count * 40 + 50);
            }
        }
    }
}
