/*
 * Serializable task entry pairing an ID with a picture and a background sprite.
 */
using System;
using UnityEngine;

[Serializable]
public class TaskConfig
{

    [Tooltip("Идентификатор задания")]
    public string ID;

    [Tooltip("Картинка")]
    public Sprite Picture;

    [Tooltip("Задний фон")]
    public Sprite Back;
}
