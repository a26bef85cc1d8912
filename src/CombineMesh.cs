/*
 * Merges the meshes of this object and its active children into one mesh on this object at start,
 * so they draw as one. Each part's mesh is placed in this object's local space, and every object
 * that had a MeshFilter is deactivated. The combined mesh then goes to this object's filter,
 * renderer and, if one is present, its MeshCollider. Submeshes become a single mesh only when
 * isMergeMesh is set and at most one distinct material was found.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 可动物体优化：
/// 将一个模型下面的多个子物体动态合并成一个物体，从而减少DrawCall
/// 比静态合并优点：可以随时开启或关闭物体，但存在效率和性能的考虑
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class CombineMesh : MonoBehaviour {

    /// <summary>
    /// 是否合并顶点,默认合并
    /// </summary>
    public bool isMergeMesh = true;

    void Start() {
        // Includes this object's own MeshFilter and skips inactive children, so the root's current
        // mesh becomes part of the result.
        MeshFilter[] filters = this.GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combineInstances = new CombineInstance[filters.Length];
        List<Material> materialList = new List<Material>();
        //不合并子网格时，每个子网格对应一个材质
        List<Material> subMeshMaterials = new List<Material>();
        for (int i = 0; i < filters.Length; i++)
        {
            combineInstances[i].mesh = filters[i].sharedMesh;
            // Bakes each part's placement relative to this object into the vertices of the combined
            // mesh; this object's own transform is applied when it is drawn.
            combineInstances[i].transform = this.transform.worldToLocalMatrix * filters[i].transform.localToWorldMatrix;

            MeshRenderer filterRenderer = filters[i].gameObject.GetComponent<MeshRenderer>();
            //将没有添加到材质列表中的材质加入到列表中,MeshRenderer的sharedMaterial属性可以获得这个GameObject的物体材质信息
            if (filterRenderer.sharedMaterial != null && !materialList.Contains(filterRenderer.sharedMaterial))
            {
                materialList.Add(filterRenderer.sharedMaterial);
            }
            if (filters[i].sharedMesh != null)
            {
                // One entry per non-null mesh, in child order, so each unmerged submesh gets the
                // material of its part; for example, three parts with two materials give three
                // submeshes and three materials.
                subMeshMaterials.Add(filterRenderer.sharedMaterial);
            }
            //最后把这些物体隐藏掉,因为接下来就要生成一个合并后的物体，就不需要这些物体了
            filters[i].gameObject.active = false;
        }

        //为最外面的GameObject 添加MeshFilter和MeshRenderer组件
        Mesh targetMesh = new Mesh();
        targetMesh.name = this.name;
        MeshFilter meshFilter = this.transform.GetComponent<MeshFilter>();
        meshFilter.mesh = targetMesh;
        //调用顶点合并的方法,isMergeMesh代表是否合并顶点；有多种材质时不合并子网格，各部分保留自己的材质
        bool mergeSubMeshes = isMergeMesh && materialList.Count <= 1;
        meshFilter.mesh.CombineMeshes(combineInstances, mergeSubMeshes);

        MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
        //将materialList 列表中所有材质转换成数组
        meshRenderer.sharedMaterials = mergeSubMeshes ? materialList.ToArray() : subMeshMaterials.ToArray();
        meshRenderer.enabled = true;

        //如果最外层有 MeshCollider 组件，表示这个物体有碰撞器，那么久给合并后的物体添加一个MeshCollider碰撞组件。
        MeshCollider meshCollider = gameObject.GetComponent<MeshCollider>();
        if (meshCollider != null) {
            meshCollider.sharedMesh = targetMesh;
        }
        // The loop above also deactivated this object, because its own MeshFilter was in the list,
        // so it is switched back on here.
        this.transform.gameObject.active = true;
    }
}
