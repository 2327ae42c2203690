/*
 * Base dialog component whose Init enables both close flags and whose Close deactivates its
 * GameObject.
 */
using UnityEngine;

public class GenericDialogController : MonoBehaviour
{
  public bool IsCloseOnEsc { get; protected set; }
  public bool IsCloseOnOutsideClick { get; protected set; }
  /// <summary>
  /// Both flags stay false until Init runs; an override that skips base leaves them false.
  /// </summary>
  public virtual void Init() {
    IsCloseOnEsc = true;
    IsCloseOnOutsideClick = true;
  }

  public virtual void Close() {
    gameObject.SetActive(false);
  }
}
