/*
 * Declares an empty billing demo that takes all behaviour from NPDisabledFeatureDemo.
 */
using UnityEngine;

namespace VoxelBusters.NativePlugins.Demo
{
    public class BillingDemo : NPDisabledFeatureDemo
    {

    }
}
