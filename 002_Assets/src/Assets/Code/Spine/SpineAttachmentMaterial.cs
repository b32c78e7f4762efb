/*
 * Points Spine region and mesh attachments at a copy of a prototype material that keeps each
 * attachment's own texture. The first call for an attachment records its atlas region, and each
 * call converts from that recorded region rather than from one swapped in earlier. Converted
 * materials are requested from a MaterialCache keyed by the source material's instance id.
 */
using System.Collections.Generic;
using Assets.Code.Utils;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.Spine
{
    public static class SpineAttachmentMaterial
    {
        private static readonly MaterialCache<int> matCache = new MaterialCache<int>((mat, _) => { });

        private static readonly Dictionary<Attachment, AtlasRegion> originalAttachmentRegions =
            new Dictionary<Attachment, AtlasRegion>();

        public static void attachmentUpdateMaterial(this Attachment attachment, Material materialPrototype)
        {
            // Recording must happen before the swap, because attachmentSetAtlasRegion overwrites
            // RendererObject, and a later read would return the converted region.
            if (!originalAttachmentRegions.ContainsKey(attachment))
            {
                originalAttachmentRegions.Add(attachment, attachmentGetAtlasRegion(attachment));
            }

            var originalRegion = originalAttachmentRegions[attachment];
            // Attachments of other types, or with no atlas region, store null and are skipped on
            // every call.
            if (originalRegion == null) return;
            var newRegion = convertRegion(originalRegion, materialPrototype);

            attachmentSetAtlasRegion(attachment, newRegion);
        }

        public static AtlasRegion convertRegion(AtlasRegion originalRegion, Material materialPrototype)
        {
            var originalMaterial = (Material) ((AtlasPage) originalRegion.page).rendererObject;
            var newMaterial = convertMaterial(originalMaterial, materialPrototype);

            // The new region holds only a page whose renderer object is the new material; no other
            // region fields are copied.
            return new AtlasRegion()
            {
                page = new AtlasPage() {rendererObject = newMaterial}
            };
        }

        public static Material convertMaterial(Material originalMaterial, Material materialPrototype)
        {
            var key = originalMaterial.GetInstanceID();

            var newMaterial = matCache.add(materialPrototype, key);
            // Copying the texture lets the prototype's shader draw the attachment's own atlas
            // page.
            newMaterial.mainTexture = originalMaterial.mainTexture;

            return newMaterial;
        }

        private static AtlasRegion attachmentGetAtlasRegion(Attachment attachment)
        {
            if (attachment == null) return null;
            if (attachment is RegionAttachment)
                return (AtlasRegion) ((RegionAttachment) attachment).RendererObject;
            if (attachment is MeshAttachment)
                return (AtlasRegion) ((MeshAttachment) attachment).RendererObject;
            return null;
        }

        private static void attachmentSetAtlasRegion(Attachment attachment, AtlasRegion region)
        {
            if (attachment == null) return;
            if (attachment is RegionAttachment)
                ((RegionAttachment) attachment).RendererObject = region;
            else if (attachment is MeshAttachment)
                ((MeshAttachment) attachment).RendererObject = region;
        }
    }
}
