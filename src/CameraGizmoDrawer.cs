/*
 * Draws the attached camera's view volume as a gizmo in the Scene view: a box for orthographic
 * cameras or a frustum for perspective ones. It runs in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class CameraGizmoDrawer : MonoBehaviour
{
    public Color gizmosColor = Color.gray;

    void OnDrawGizmos()
    {
        // All values are read every time gizmos are drawn, so changes made in the inspector show
        // up at once.
        float fov = GetComponent<Camera>().fov;
        float orthographicSize = GetComponent<Camera>().orthographicSize;
        float cameraFarClip = GetComponent<Camera>().farClipPlane;
        float cameraNearClip = GetComponent<Camera>().nearClipPlane;
        float cameraAspect = GetComponent<Camera>().aspect;

        // 元のGizmos.colorを保存
        Color originColor = Gizmos.color;
        // 元のGizmos.matrixを保存
        Matrix4x4 originMatrix = Gizmos.matrix;

        // The gizmo matrix below scales x by the aspect ratio, so shapes drawn as square or with
        // aspect 1 come out as wide as the real view.
        Gizmos.color = gizmosColor;
        // モデルの原点とスケールを割り当てたMatrix4x4
        // 四角錐を正しく描画するために忘れずに
        Gizmos.matrix = Matrix4x4.TRS(
            transform.position,
            transform.rotation,
            new Vector3(cameraAspect, 1, 1)
            );

        // The box is centred halfway between the near and far planes along local z. It is 2 ×
        // orthographicSize square before the aspect scaling.
        if (GetComponent<Camera>().orthographic)
        {
            // OrthogonalカメラのViewVolume描画
            Gizmos.DrawWireCube(
                new Vector3(0, 0, (cameraFarClip - cameraNearClip) / 2 + cameraNearClip),
                new Vector3(orthographicSize * 2, orthographicSize * 2, cameraFarClip - cameraNearClip));
        }
        else
        {
            // PerspectiveカメラのViewVolume描画
            Gizmos.DrawFrustum(
                Vector3.zero,
                fov,
                cameraFarClip,
                cameraNearClip,
                1);
        }

        // Gizmoの色と原点を再設定
        Gizmos.color = originColor;
        Gizmos.matrix = originMatrix;
    }
}
