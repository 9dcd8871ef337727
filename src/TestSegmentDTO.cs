/*
 * Reads one segment string from JSON with JsonUtility; segment stays null if the key is missing.
 */
using UnityEngine;

public class TestSegmentDTO {

    public string segment;

	public static TestSegmentDTO FromJson(string json)
    {
		return JsonUtility.FromJson<TestSegmentDTO>(json);
	}

}
