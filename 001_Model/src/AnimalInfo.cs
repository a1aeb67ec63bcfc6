/*
 * Holds one animal's server fields, such as its name, pinyin and avatar and voice urls, plus Unity
 * slots for an avatar texture, an info audio clip and a selection flag.
 */
using System;
using UnityEngine;


namespace Model
{
    /// <summary>
    /// 动物封装类
    /// </summary>
    [Serializable]
    public class AnimalInfo
    {
        public int id;
        public string name;
        public string description;
        public string avatarUrl;
        public string pinyin;

        public string className;
        public string subjectName;
        public int savedCount;

	    public string voiceUrl;
	    public AudioClip animalInfoAudio;
        public Texture2D avatar;
        public bool isSelected; 
    }
}
