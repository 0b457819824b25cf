/*
 * Static helpers for the image lists on damage charge parameters. GetPhotos loads every photo
 * stored under the parameters' Key and appends only those whose bytes are not already in the list,
 * so repeated calls add no duplicates. RemoveDamageImageParameters empties the image lists across
 * a batch of parameters.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using System;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Stock.DamageRegistration
{
    public static class DamageRegistrationImageHelper
    {
        public static void RemoveDamageImageParameters(List<InsertDamageChargesParameters> damagesParam)
        {
            foreach (var damage in damagesParam)
            {
                // Each list is replaced with a new empty list rather than null, so later merging
                // can add to it.
                damage.Images = new List<byte[]>();
            }
        }

        public static InsertDamageChargesParameters GetPhotos(InsertDamageChargesParameters parameters, IAppServices session, IImageLoader imageLoader)
        {
            var photoListFromOffKey = GetPhotosFromOffKey(session, imageLoader, parameters.Key);

            if (parameters.Images == null)
            {
                parameters.Images = new List<byte[]>();
            }

            // SequenceEqual compares byte by byte, so the same image content counts as present
            // even when it is held in a different array.
            foreach (var photo in photoListFromOffKey)
            {
                //Verifying if photo was there before, case there is none add it to the Image list.
                if (!parameters.Images.Any(existing => existing != null && existing.SequenceEqual(photo)))
                {
                    parameters.Images.Add(photo);
                }
            }

            return parameters;
        }

        private static List<byte[]> GetPhotosFromOffKey(IAppServices session, IImageLoader imageLoader, string key)
        {
            var photos = new List<byte[]>();
            // A null photo list is treated as empty, and LoadImage is called with false for every
            // photo.
            foreach (var photo in Photo.GetPhotos(session.DBData, key, "") ?? new List<Photo>())
            {
                var image = imageLoader.LoadImage(photo.FileName, false);
                if (image != null)
                {
                    photos.Add(image);
                }
            }

            return photos;
        }


    }
}
