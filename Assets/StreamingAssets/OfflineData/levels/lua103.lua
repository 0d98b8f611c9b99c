-- Scenario of the basket in level 103. On start it sets the basket's alignment through
-- ZoneAlignmentComponent.SetAlignMode (mode and hotspot from the scenario vars); a ball picked up
-- is kept on the screen through DragComponent.SetDragRect; when a ball is accepted by the basket
-- it writes vars.doneText into the card's question and logs where the ball was aligned; at the
-- card's end it logs how long the card was played.
function InitComponentBehavior(behaviour, component)
	local alignment = component:GetComponent('ZoneAlignmentComponent')
	local elapsed = 0
	behaviour.onStart = function()
		alignment:SetAlignMode(behaviour.params.mode, behaviour.params.hotspot)
	end
	behaviour.onUpdate = function(dt)
		elapsed = elapsed + dt
	end
	behaviour.notifications.not_ondragstart = function(comp, sender)
		sender:SetDragRect(Rect(-640, -360, 1280, 720))
	end
	behaviour.notifications.not_drop_success = function(comp, zone, obj, ok)
		if ok and zone.gameObject == comp.gameObject then
			local card = comp.transform.parent:GetComponent('CardComponent')
			card.InGameUIobject:GetComponent('GUIGame').textFiled.text = behaviour.params.doneText
			Debug.Log('lua103: ' .. obj.name .. ' aligned at ' .. obj.transform.localPosition:ToString())
		end
	end
	behaviour.notifications.on_card_complete = function(comp, ok)
		Debug.Log('lua103: card complete ' .. tostring(ok) .. ' after ' .. string.format('%.1f', elapsed) .. ' s')
	end
end
