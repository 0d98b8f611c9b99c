/*
 * Scoring settings: filter, answer and action strings, plus point values and min and max times
 * that default to zero.
 */
using System;

[Serializable]
public class SuccessAlgorithm
{
    public string filters = string.Empty;
	public string answer = string.Empty;
	public string action = string.Empty;
    public PointBalance pointBalance = new PointBalance();
}

[Serializable]
public class PointBalance
{
	public int cardPoints;
	public int actionSuccessPoints;
	public int actionFailPoints;
	public int successPoints;
	public int speedPoints;
	public int minTime;
	public int maxTime;
}
