/*
 * Draws a text outline as four shadow copies offset diagonally. When best fit shrinks the text,
 * the offset is scaled down by the ratio of the font size actually used to the maximum size.
 * Without a Text component, or with best fit off, the full effect distance is used.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Effects/BestFit Outline", 15)]
    public class BestFitOutline : Shadow
    {
        protected BestFitOutline()
        {}

        public override void ModifyVertices(List<UIVertex> verts)
        {
            if (!IsActive())
                return;

            Text target = base.GetComponent<Text>();
            float scale = 1.0f;

            if (target && target.resizeTextForBestFit) {
                // For example, max size 41 and a fitted size of 20 give a scale of 0.5, so a
                // distance of (2,2) becomes (1,1).
                scale = ((float)target.cachedTextGenerator.fontSizeUsedForBestFit)/((float)target.resizeTextMaxSize-1);
            }

            int start = 0;
            int end = verts.Count;

            // The four passes use the four sign combinations of the scaled distance. Each pass
            // works on the vertex range from the previous pass's end to the list's current end.
            ApplyShadow(verts, effectColor, start, verts.Count, effectDistance.x*scale, effectDistance.y*scale);
            start = end;
            end = verts.Count;

            ApplyShadow(verts, effectColor, start, verts.Count, effectDistance.x*scale, -effectDistance.y*scale);
            start = end;
            end = verts.Count;

            ApplyShadow(verts, effectColor, start, verts.Count, -effectDistance.x*scale, effectDistance.y*scale);
            start = end;
            end = verts.Count;

            ApplyShadow(verts, effectColor, start, verts.Count, -effectDistance.x*scale, -effectDistance.y*scale);
        }
    }
}
